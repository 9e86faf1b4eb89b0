using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Converters;
using Polly;
using System.Net;
using System.Net.Http.Headers;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        private static readonly HttpStatusCode[] httpStatusCodesWorthRetrying = new[] {
            HttpStatusCode.NotFound,             // 404
            HttpStatusCode.RequestTimeout,       // 408
            HttpStatusCode.InternalServerError,  // 500
            HttpStatusCode.BadGateway,           // 502
            HttpStatusCode.ServiceUnavailable,   // 503
            HttpStatusCode.GatewayTimeout        // 504
         };
    }
}
