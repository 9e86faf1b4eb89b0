using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    /// <summary>
    /// Pushes AI camera alarms to an upstream provider.
    /// </summary>
    public abstract class BaseAIService
    {
        protected BaseAIService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
        }

        /// <summary>
        /// Pushes one alarm; true when the provider took it.
        /// </summary>
        public abstract Task<bool> PushRealTimeAsync(PushAIItemRequest item, AuthInfo auth);
    }
}
