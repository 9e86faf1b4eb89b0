/*
 * Starts the stub platform and the example's host once, for the tests that share the fixture. It
 * also records each message the broker gets, so a test can read what a push sent. InitializeAsync
 * must run before Platform, Services or Auth are read, and DisposeAsync stops the platform.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MQTTnet;
using Newtonsoft.Json.Linq;
using VelraTro.Security.Model;
using Xunit;

namespace VelraTro.Security.Upstream.ELDEVEL.Tests
{
    /// <summary>
    /// The platform's stand-in from stubs/ on loopback ports of its own, and the host as the
    /// example builds it.
    /// </summary>
    public class PlatformFixture : IAsyncLifetime
    {
        public WebApplication Platform { get; private set; }

        public IServiceProvider Services { get; private set; }

        public AuthInfo Auth { get; private set; }

        /// <summary>
        /// Each message the broker got: topic and JSON payload.
        /// </summary>
        public ConcurrentQueue<(string Topic, JObject Payload)> Received { get; } = new ConcurrentQueue<(string, JObject)>();

        public async Task InitializeAsync()
        {
            // Port 0 lets the system pick a free loopback port. The port is read and the listener
            // is stopped, so the broker can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int mqttPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            // The HTTP side also binds port 0, and Platform.Urls then gives the address used as
            // Auth.EndPoint.
            Platform = await Stubs.Program.StartAsync(new[] { "--Urls=http://127.0.0.1:0", $"--Mqtt:Port={mqttPort}" });
            // Runs beside the broker's own printing handler and parses each payload as JSON, so a
            // payload that is not JSON throws here.
            Platform.Services.GetRequiredService<Stubs.Broker>().Server.InterceptingPublishAsync += e =>
            {
                Received.Enqueue((e.ApplicationMessage.Topic, JObject.Parse(e.ApplicationMessage.ConvertPayloadToString())));
                return Task.CompletedTask;
            };

            Services = Example.Program.BuildHost().Services;
            Auth = new AuthInfo { EndPoint = Platform.Urls.First(), AppKey = "YOUR_AUTH_ID", AppSecret = "YOUR_AUTH_SECRET" };
        }

        /// <summary>
        /// The payloads on one topic, in the order they arrived; empty when none came.
        /// </summary>
        public JObject[] ReceivedOn(string topic) => Received.Where(m => m.Topic == topic).Select(m => m.Payload).ToArray();

        public Task DisposeAsync() => Platform.StopAsync();
    }
}
