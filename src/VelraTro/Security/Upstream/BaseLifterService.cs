using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    /// <summary>
    /// Pushes hoist data to an upstream provider.
    /// </summary>
    public abstract class BaseLifterService
    {
        protected BaseLifterService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
        }

        /// <summary>
        /// Pushes one realtime reading; true when the provider took it.
        /// </summary>
        public abstract Task<bool> PushRealtimeAsync(PushLiferItemRequest item, AuthInfo auth);

        /// <summary>
        /// Pushes one finished run; true when the provider took it.
        /// </summary>
        public abstract Task<bool> PushWorkAsync(PushLiferWorkRequest item, AuthInfo auth);
    }
}
