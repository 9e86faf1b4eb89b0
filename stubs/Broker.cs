/*
 * Stand-in for the upstream platform's MQTT broker: lets in only the credentials that the
 * registration endpoint issued, and prints each message published to it, topic and payload, on a
 * line.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace Stubs
{
    public class Broker : IHostedService
    {
        private readonly ConcurrentDictionary<string, string> _issued = new ConcurrentDictionary<string, string>();

        public Broker(IConfiguration settings)
        {
            Host = settings["Mqtt:Host"];
            Port = int.Parse(settings["Mqtt:Port"]);
            Server = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Parse(Host))
                .WithDefaultEndpointBoundIPV6Address(IPAddress.None)
                .WithDefaultEndpointPort(Port)
                .Build());

            Server.ValidatingConnectionAsync += e =>
            {
                if (e.UserName == null || !_issued.TryGetValue(e.UserName, out string password) || password != e.Password)
                {
                    e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                }

                return Task.CompletedTask;
            };

            Server.InterceptingPublishAsync += e =>
            {
                Console.WriteLine($"{e.ApplicationMessage.Topic} {e.ApplicationMessage.ConvertPayloadToString()}");
                return Task.CompletedTask;
            };
        }

        public string Host { get; }

        public int Port { get; }

        public MqttServer Server { get; }

        /// <summary>
        /// The credentials of a device: the same on each registration of it.
        /// </summary>
        public (string UserName, string Password) Issue(string productId, string deviceId)
        {
            string userName = $"{productId}.{deviceId}";
            return (userName, _issued.GetOrAdd(userName, _ => Guid.NewGuid().ToString("N")));
        }

        public Task StartAsync(CancellationToken cancellationToken) => Server.StartAsync();

        public Task StopAsync(CancellationToken cancellationToken) => Server.StopAsync();
    }
}
