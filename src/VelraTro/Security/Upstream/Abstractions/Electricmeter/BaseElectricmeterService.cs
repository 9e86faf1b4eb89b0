using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream.Abstractions.Electricmeter
{
    /// <summary>
    /// Pushes electric meter readings to an upstream provider.
    /// </summary>
    public abstract class BaseElectricmeterService
    {
        protected BaseElectricmeterService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
        }

        /// <summary>
        /// Pushes one reading; true when the provider took it.
        /// </summary>
        public abstract Task<bool> PushRealTimeAsync(PushElectricmeterItemRequest item, AuthInfo auth);
    }
}
