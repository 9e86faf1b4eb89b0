/*
 * Stand-in for the upstream monitoring platform, which can't be had here. It plays the platform's
 * registration endpoint, its MQTT broker (Broker.cs) and its signed HTTP push endpoint, on the
 * addresses and with the accounts in appsettings.json. Start it with `dotnet run --project stubs`.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Stubs
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            WebApplication app = await StartAsync(args);
            await app.WaitForShutdownAsync();
        }

        /// <summary>
        /// Starts the platform; the arguments override appsettings.json as on the command line.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Services.AddSingleton<Broker>();
            builder.Services.AddHostedService(services => services.GetRequiredService<Broker>());

            WebApplication app = builder.Build();
            app.MapPost("/device/open/register", RegisterAsync);
            app.MapPost("/{method}/{timestamp}/{sign}", PushAsync);

            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Registers a device: the Sign header must be the HMAC-SHA256, keyed with the account's
        /// secret and the product's secret, of "authId_{a}_deviceId_{d}_productId_{p}_timestamp_{t}".
        /// </summary>
        private static async Task<IResult> RegisterAsync(HttpRequest request, IConfiguration settings, Broker broker)
        {
            IFormCollection form = await request.ReadFormAsync();
            string authId = form["authId"], productId = form["productId"], deviceId = form["deviceId"];
            string secret = settings[$"Accounts:{authId}"], productSecret = settings[$"Products:{productId}"];
            if (secret == null || productSecret == null)
            {
                return Results.Json(new { code = 404, msg = "unknown authId or productId" });
            }

            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret + productSecret));
            string message = $"authId_{authId}_deviceId_{deviceId}_productId_{productId}_timestamp_{form["timestamp"]}";
            if (Convert.ToHexStringLower(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))) != request.Headers["Sign"])
            {
                return Results.Json(new { code = 401, msg = "sign does not match" });
            }

            (string userName, string password) = broker.Issue(productId, deviceId);
            return Results.Json(new
            {
                code = 200,
                msg = "success",
                data = new { username = userName, secret = password, endpoints = new { tcp = $"tcp://{broker.Host}:{broker.Port}" } }
            });
        }

        /// <summary>
        /// Takes a signed JSON push: the sign must be the MD5 of "{s}projectCode={p}&amp;method={m}
        /// &amp;timestamp={t}&amp;keyword={k}{s}", s the project's account secret.
        /// </summary>
        private static async Task<IResult> PushAsync(string method, string timestamp, string sign, HttpRequest request, IConfiguration settings)
        {
            using JsonDocument body = await JsonDocument.ParseAsync(request.Body);
            Console.WriteLine($"{request.Path} {body.RootElement.GetRawText()}");

            string projectCode = body.RootElement.GetProperty("projectCode").GetString();
            string secret = settings[$"Accounts:{projectCode}"];
            string text = $"{secret}projectCode={projectCode}&method={method}&timestamp={timestamp}&keyword={settings["Keyword"]}{secret}";
            if (secret == null || Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text))) != sign)
            {
                return Results.Json(new { code = 401, msg = "sign does not match" });
            }

            return Results.Json(new { code = 200, msg = "success" });
        }
    }
}
