/*
 * Forwards one AI detection item to the ELDEVEL platform as MQTT event messages. Each push builds
 * a fresh client from the caller's auth endpoint and keys plus this class's product credentials,
 * with the device id taken from the item's channel. The item's type is checked against six
 * detection kinds in a fixed order. For every kind it matches, one event is published on the
 * record topic, and all of them carry the same image and bounding box. The call returns true only
 * if every publish that happened reported success, and the client is disposed whether publishing
 * finishes or throws.
 */
using VelraTro.CAP;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Extensions;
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
    /// AI.服务
    /// </summary>
    /// <seealso cref="VelraTro.Security.Upstream.ELDEVEL.BaseAIService" />
    [System.ComponentModel.Description("C-smart系统")]
    [ProviderAttribute("ELDEVEL")]
    public class AIService : BaseAIService
    {
        /// <summary>
        /// Creates one MQTT client per push; the factory is registered as a singleton and shared by
        /// all service instances.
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
        /// Initializes a new instance of the <see cref="AIService" /> class.
        /// </summary>
        /// <param name="clientFactory">The client factory.</param>
        /// <param name="service">The service.</param>
        /// <param name="capPublisher">The cap publisher.</param>
        /// <param name="env">The env.</param>
        /// <param name="loggerFactory">The logger factory.</param>
        public AIService(IMQTTClientFactory clientFactory,
                            IServiceProvider service,
                            ICapPublisher capPublisher,
                            IWebHostEnvironment env,
                            ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
            _clientFactory = clientFactory;

            _service = service;
            // A logger is made here for this type; the same factory is also passed to the base
            // constructor.
            _logger = loggerFactory.CreateLogger<AIService>();

            _capPublisher = capPublisher;
        }

        /// <summary>
        /// Pushes the real time asynchronous.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="auth">The authentication.</param>
        /// <returns></returns>
        public override async Task<bool> PushRealTimeAsync(PushAIItemRequest item, AuthInfo auth)
        {
            // Starts true because the result is the AND of zero or more publishes. An item whose
            // type matches none of the six kinds publishes nothing and still returns true.
            bool result = true;

            // Dots are removed from the channel, so "a.b.c" becomes "abc". This id names the MQTT
            // device and is part of the topic.
            string deviceId = item.Channel.GetDeviceId();
            long id = item.Id;

            // The endpoint must be an absolute URI. new Uri throws on a relative or malformed
            // value before any client exists, so nothing is left to dispose in that case.
            IMQTTClient client = this._clientFactory.CreateClient(new MQTTClientOptions()
            {
                AuthUri = new Uri(auth.EndPoint),
                AuthId = auth.AppKey,
                Secret = auth.AppSecret,
                ProductId = PRODUCT_ID,
                ProductSecret = PRODUCT_SECRET,
                DeviceId = deviceId,
            });

            // Reused by each matching block below; only the algorithm differs between them.
            AIRequest payload;

            // The checks are independent ifs, not else-ifs. If item.Type.IsEquals reports more
            // than one kind, one publish happens per match, in the order hard hat, reflective
            // vest, area intrusion, cross-border invasion, fire, smoke.
            try
            {
                if (item.Type.IsEquals(AIType.HardHat))
                {
                    // The box corners come from position and size: PositionX 100 with Width 50
                    // gives RightBottomX "150". Both image URLs are the same item image, and the
                    // payload's DeviceId is the camera id, not the MQTT device id taken from the
                    // channel.
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.HardHat,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    // The topic becomes /iot/<product id>/<device id>/thing/event/record/post. The
                    // message id adds the algorithm's numeric value to the item id, so events
                    // raised from one item get a different id for each algorithm.
                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    // Once any publish returns false the result stays false, but the later kinds
                    // are still attempted.
                    result = result && ret;
                }

                // Same topic, box and image as the hard hat block; only the algorithm id changes,
                // and with it the message id.
                if (item.Type.IsEquals(AIType.ReflectiveVest))
                {
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.ReflectiveVest,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    result = result && ret;
                }

                // Area intrusion follows the same pattern; its message id is the item id plus the
                // AreaIntrusion value.
                if (item.Type.IsEquals(AIType.AreaIntrusion))
                {
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.AreaIntrusion,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    result = result && ret;
                }

                // Cross-border invasion is checked separately from area intrusion, so the two are
                // sent as distinct events with distinct ids.
                if (item.Type.IsEquals(AIType.CrossBorderInvasion))
                {
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.CrossBorderInvasion,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    result = result && ret;
                }

                // Fire and smoke below complete the six kinds, each with one publish on the same
                // record topic.
                if (item.Type.IsEquals(AIType.Fire))
                {
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.Fire,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    result = result && ret;
                }

                if (item.Type.IsEquals(AIType.Smoke))
                {
                    payload = new AIRequest()
                    {
                        AlgorithmId = AlgorithmId.Smoke,
                        SourceImageUrl = item.ImageUrl,
                        TargetImageUrl = item.ImageUrl,
                        LeftTopX = item.PositionX.ToString(),
                        LeftTopY = item.PositionY.ToString(),
                        RightBottomX = (item.PositionX + item.Width).ToString(),
                        RightBottomY = (item.PositionY + item.Height).ToString(),
                        DeviceId = item.CameraId,
                        DateTime = item.Time,
                    };

                    bool ret = await client.PublishAsync(
                        string.Format("/iot/{0}/{1}/thing/event/{2}/post", PRODUCT_ID, deviceId, "record"),
                        new EventMessage<AIRequest>()
                        {
                            Id = id + (int)payload.AlgorithmId,
                            Method = "thing.event.record.post",
                            Parameters = payload
                        });

                    result = result && ret;
                }
            }
            finally
            {
                // Runs even when a publish throws; the exception reaches the caller after the
                // client is disposed.
                if (client != null)
                    client.Dispose();
            }

            // Exceptions are not caught, so a publish that throws reaches the caller instead of
            // producing false.
            return result;
        }
    }
}
