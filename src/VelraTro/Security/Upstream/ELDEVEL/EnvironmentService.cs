/*
 * Sends one environment sensor sample (dust, temperature, humidity, wind and noise) to the ELDEVEL
 * platform as a single MQTT event. Like the other ELDEVEL services, it builds a client per call
 * from the caller's auth data and this class's product credentials. It publishes to the record
 * topic for the device taken from the channel, then disposes the client in a finally block. It
 * returns the publish result, and exceptions pass through to the caller.
 */
using VelraTro.CAP;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Extensions;
using VelraTro.Security.Upstream.Abstractions.Environment;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    /// <summary>
    /// 环境.服务
    /// </summary>
    /// <seealso cref="VelraTro.Security.Upstream.ELDEVEL.BaseEnvironmentService" />
    [System.ComponentModel.Description("C-smart系统")]
    [ProviderAttribute("ELDEVEL")]
    public class EnvironmentService : BaseEnvironmentService
    {
        /// <summary>
        /// Source of the MQTT client created on each call; registered as a singleton.
        /// </summary>
        private readonly IMQTTClientFactory _clientFactory;
        private readonly IServiceProvider _service;
        private readonly ILogger _logger;
        private readonly ICapPublisher _capPublisher;

        /// <summary>
        /// The product identifier
        /// </summary>
        private const string PRODUCT_ID = @"YOUR_PRODUCT_ID";

        /// <summary>
        /// The product secret
        /// </summary>
        private const string PRODUCT_SECRET = @"YOUR_PRODUCT_SECRET";

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentService" /> class.
        /// </summary>
        /// <param name="clientFactory">The client factory.</param>
        /// <param name="service">The service.</param>
        /// <param name="capPublisher">The cap publisher.</param>
        /// <param name="env">The env.</param>
        /// <param name="loggerFactory">The logger factory.</param>
        public EnvironmentService(IMQTTClientFactory clientFactory,
                                        IServiceProvider service,
                                        ICapPublisher capPublisher,
                                        IWebHostEnvironment env,
                                        ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
            _clientFactory = clientFactory;

            _service = service;
            _logger = loggerFactory.CreateLogger<EnvironmentService>();

            _capPublisher = capPublisher;
        }

        /// <summary>
        /// Pushes the real time asynchronous.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="auth">The authentication.</param>
        /// <returns></returns>
        public override async Task<bool> PushRealTimeAsync(PushEnvironmentItemRequest item, AuthInfo auth)
        {
            // False comes back only when the publish reports failure; a publish that throws
            // produces no return value.
            bool result = false;

            // Dots are removed from the channel; the result names the MQTT device and is part of
            // the topic.
            string deviceId = item.Channel.GetDeviceId();

            // new Uri throws for a relative or malformed endpoint before any client is created.
            IMQTTClient client = this._clientFactory.CreateClient(new MQTTClientOptions()
            {
                AuthUri = new Uri(auth.EndPoint),
                AuthId = auth.AppKey,
                Secret = auth.AppSecret,
                ProductId = PRODUCT_ID,
                ProductSecret = PRODUCT_SECRET,
                DeviceId = deviceId,
            });

            try
            {
                // Topic is /iot/<product id>/<device id>/thing/event/record/post, and the message
                // id is the item id as it is. AQI is always sent as 0 whatever the item holds, and
                // wind direction is sent as the text that GetText returns for it.
                result = await client.PublishAsync(
                    string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                    new EventMessage<EnvironmentRequest>()
                    {
                        Id = item.Id,
                        Method = "thing.event.record.post",
                        Parameters = new EnvironmentRequest()
                        {
                            AQI = 0,
                            PM10 = item.PM10,
                            PM25 = item.PM25,
                            Temperature = item.Temperature,
                            Humidity = item.Humidity,
                            WindSpeed = item.WindSpeed,
                            WindDirection = item.WindDirection.GetText(),
                            Noise = item.Noise,
                            DateTime = item.Time,
                        }
                    });
            }
            finally
            {
                // Runs on success and on exception alike, so no client is left open after the
                // call.
                if (client != null)
                    client.Dispose();
            }

            // Equals the publish result; no other check runs before the method returns.
            return result;
        }
    }
}
