/*
 * Does the host platform's part for a try of the ELDEVEL provider: builds the host, registers the
 * provider with its event bus stand-in, and pushes the items of a JSON file, one line each.
 *   dotnet run --project example -- <ai|electricmeter|environment|lifter|lifter-work> <file.json>
 * The file is {"auth": {"EndPoint": ..., "AppKey": ..., "AppSecret": ...}, "items": [...]}.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraTro.CAP;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream;
using VelraTro.Security.Upstream.Abstractions.Electricmeter;
using VelraTro.Security.Upstream.Abstractions.Environment;

namespace Example
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: example <ai|electricmeter|environment|lifter|lifter-work> <file.json>");
                return 2;
            }

            JObject input = JObject.Parse(File.ReadAllText(args[1]));
            AuthInfo auth = input["auth"].ToObject<AuthInfo>();
            IServiceProvider services = BuildHost().Services;

            int failed = 0;
            foreach (JToken item in input["items"])
            {
                string result;
                try
                {
                    result = await PushAsync(services, args[0], item, auth) ? "pushed" : "not pushed";
                }
                catch (Exception ex)
                {
                    result = $"failed: {ex.Message}";
                }

                failed += result == "pushed" ? 0 : 1;
                Console.WriteLine($"{args[0]} {item["Id"]}: {result}");
            }

            return failed == 0 ? 0 : 1;
        }

        /// <summary>
        /// The host as the platform builds it: logging, the web host environment and lifetime, the
        /// provider and the event bus.
        /// </summary>
        public static WebApplication BuildHost()
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Services.AddELDEVEL();
            builder.Services.AddSingleton<ICapPublisher, CapPublisher>();
            return builder.Build();
        }

        private static Task<bool> PushAsync(IServiceProvider services, string kind, JToken item, AuthInfo auth)
        {
            switch (kind)
            {
                case "ai":
                    return services.GetRequiredService<BaseAIService>().PushRealTimeAsync(item.ToObject<PushAIItemRequest>(), auth);
                case "electricmeter":
                    return services.GetRequiredService<BaseElectricmeterService>().PushRealTimeAsync(item.ToObject<PushElectricmeterItemRequest>(), auth);
                case "environment":
                    return services.GetRequiredService<BaseEnvironmentService>().PushRealTimeAsync(item.ToObject<PushEnvironmentItemRequest>(), auth);
                case "lifter":
                    return services.GetRequiredService<BaseLifterService>().PushRealtimeAsync(item.ToObject<PushLiferItemRequest>(), auth);
                case "lifter-work":
                    return services.GetRequiredService<BaseLifterService>().PushWorkAsync(item.ToObject<PushLiferWorkRequest>(), auth);
                default:
                    throw new ArgumentException($"unknown kind {kind}");
            }
        }
    }
}
