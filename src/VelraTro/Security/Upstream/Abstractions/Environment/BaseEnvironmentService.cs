using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream.Abstractions.Environment
{
    /// <summary>
    /// Pushes environment readings to an upstream provider.
    /// </summary>
    public abstract class BaseEnvironmentService
    {
        protected BaseEnvironmentService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
        }

        /// <summary>
        /// Pushes one reading; true when the provider took it.
        /// </summary>
        public abstract Task<bool> PushRealTimeAsync(PushEnvironmentItemRequest item, AuthInfo auth);
    }
}
