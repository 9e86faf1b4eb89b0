/*
 * Wires the ELDEVEL upstream provider into dependency injection in one call. A named HttpClient
 * gets a Polly policy that re-sends a request when the response status is in the retry list. Two
 * MQTT client factories are registered as singletons. Four services are bound to their base
 * classes as transient, so callers ask for the base type and get a fresh ELDEVEL implementation
 * each time.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Converters;
using Polly;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using MQTTnet;
using VelraTro.Security.Upstream;
using VelraTro.Security.Upstream.Abstractions.Electricmeter;
using VelraTro.Security.Upstream.Abstractions.Environment;
using VelraTro.Security.Upstream.ELDEVEL;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Statuses that trigger a retry. The policy only looks at responses, so exceptions such as
        /// connection failures are not retried by it.
        /// </summary>
        private static readonly HttpStatusCode[] httpStatusCodesWorthRetrying = new[] {
            HttpStatusCode.NotFound,             // 404
            HttpStatusCode.RequestTimeout,       // 408
            HttpStatusCode.InternalServerError,  // 500
            HttpStatusCode.BadGateway,           // 502
            HttpStatusCode.ServiceUnavailable,   // 503
            HttpStatusCode.GatewayTimeout        // 504
         };

        /// <summary>
        /// Registers the ELDEVEL provider: its named HttpClient, retried on the status codes above,
        /// the MQTT client factories and the four services behind their base classes.
        /// </summary>
        public static IServiceCollection AddELDEVEL(this IServiceCollection services)
        {
            // Up to three retries after the first attempt, waiting 200 ms times the retry number:
            // 200, then 400, then 600 ms. If the fourth response is still in the list, it is
            // returned to the caller as it is.
            services.AddHttpClient(MQTTClientFactory.ProviderName)
                .AddPolicyHandler(Policy.HandleResult<HttpResponseMessage>(r => httpStatusCodesWorthRetrying.Contains(r.StatusCode))
                    .WaitAndRetryAsync(3, retry => TimeSpan.FromMilliseconds(200 * retry)));

            // Two separate singleton registrations: this one resolves by the concrete MQTTnet
            // type, the next by IMQTTClientFactory, which the services take in their constructors.
            services.AddSingleton<MqttClientFactory>();
            services.AddSingleton<IMQTTClientFactory, MQTTClientFactory>();

            // Transient, so each resolution builds a new service, which in turn creates and
            // disposes its own MQTT client on every push.
            services.AddTransient<BaseAIService, AIService>();
            services.AddTransient<BaseElectricmeterService, ElectricmeterService>();
            services.AddTransient<BaseEnvironmentService, EnvironmentService>();
            services.AddTransient<BaseLifterService, LifterService>();

            return services;
        }
    }
}
