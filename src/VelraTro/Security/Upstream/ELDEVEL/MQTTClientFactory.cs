/*
 * Turns a set of authentication options into an MQTTClient that connects on demand. The async path
 * sends an AuthRequest through the HttpClient named for this provider. Only when the response is
 * successful and carries a user name, password and TCP endpoint does it build a client from those
 * values; otherwise it logs and throws a FailException. CreateClient runs that path synchronously
 * and turns any exception into a logged null result.
 */
using VelraTro.Model;
using VelraTro.Security.Model;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class MQTTClientFactory : IMQTTClientFactory
    {
        /// <summary>
        /// Doubles as the logical HttpClient name used for the authentication request.
        /// </summary>
        internal const string ProviderName = "ELDEVEL";
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _logger;
        private readonly IServiceProvider _service;

        public MQTTClientFactory(IServiceProvider service, ILoggerFactory loggerFactory)
        {
            if (null == service) throw new ArgumentNullException(nameof(service));
            if (null == loggerFactory) throw new ArgumentNullException(nameof(loggerFactory));

            _loggerFactory = loggerFactory;
            _service = service;
            _logger = loggerFactory.CreateLogger<MQTTClientFactory>();
        }

        /// <summary>
        /// Returns null instead of throwing when authentication or client construction fails, so
        /// callers must check for null.
        /// </summary>
        public IMQTTClient CreateClient(MQTTClientOptions options)
        {
            IMQTTClient client = null;
            try
            {
                client = CreateClientInternal(options);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return client;
        }

        private IMQTTClient CreateClientInternal(MQTTClientOptions options)
        {
            // Blocks the calling thread until the auth request completes, which keeps CreateClient
            // synchronous.
            return CreateClientInternalAsync(options).GetAwaiter().GetResult();
        }

        private async Task<IMQTTClient> CreateClientInternalAsync(MQTTClientOptions options)
        {
            IMQTTClient client = null;

            var factory = _service.GetRequiredService<IHttpClientFactory>();
            BaseResponse<AuthResponse> response = null;
            var ar = new AuthRequest(options);

            using (HttpClient httpClient = factory.CreateClient(ProviderName))
            {
                response = await httpClient.ExecuteAsyc<BaseResponse<AuthResponse>>(ar);
            }

            // All four values must be present; the TCP endpoint string becomes the broker URI, and
            // the client uses its host and port.
            if (response.HasVal() && response.IsSuccessful && response.Data.UserName.HasVal() && response.Data.Password.HasVal() && response.Data.Endpoints.Tcp.HasVal())
            {
                _logger.LogError($"请求实例：{options.AuthUri}{Environment.NewLine}响应实例：{response.Data.Endpoints.Tcp}");
                client = new MQTTClient(_service, new Uri(response.Data.Endpoints.Tcp), response.Data.UserName, response.Data.Password);
            }
            else
            {
                Exception ex = null;
                // When a response exists, the exception text includes the auth URI and the whole
                // serialized response; when there is none, a generic message is used.
                if (response.HasVal())
                {
                    ex = new FailException($"请求实例：{options.AuthUri}{Environment.NewLine}响应实例：{JsonConvert.SerializeObject(response)}");
                    _logger.LogError(ex, ex.Message);
                    throw ex;
                }

                ex = new FailException("获取 MQTT 授权信息失败");
                _logger.LogError(ex, ex.Message);
                throw ex;
            }

            return client;
        }
    }
}
