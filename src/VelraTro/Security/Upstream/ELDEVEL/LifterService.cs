/*
 * Pushes hoist data to the monitoring platform over MQTT. Each call maps an incoming lifter item
 * to an event payload and opens a one-shot client from the factory, configured with the caller's
 * auth endpoint and keys, the fixed product credentials and the device id. It then publishes to a
 * topic built from the product and device id, and disposes the client. The realtime and work paths
 * differ only in topic, method name and payload type. No state is kept between calls beyond the
 * injected services, and the result is whatever PublishAsync reports.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    [Description("C-smart系统")]
    [Provider("ELDEVEL")]
    public class LifterService : BaseLifterService
    {
        /// <summary>
        /// Used to build a fresh MQTT client on every push; clients are not cached or reused across
        /// calls.
        /// </summary>
        private readonly IMQTTClientFactory _clientFactory;
        private readonly IServiceProvider _service;
        private readonly ILogger _logger;
        private readonly ICapPublisher _capPublisher;

        /// <summary>
        /// Used both in the topic path and in MQTTClientOptions, where AuthRequest reads ProductId
        /// and ProductSecret into the registration signature, so topic and registration always
        /// carry the same product.
        /// </summary>
        private const string PRODUCT_ID = "YOUR_PRODUCT_ID";
        private const string PRODUCT_SECRET = "YOUR_PRODUCT_SECRET";

        public LifterService(IMQTTClientFactory clientFactory, IServiceProvider service, ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
            : base(capPublisher, env, loggerFactory)
        {
            _clientFactory = clientFactory;
            _service = service;
            _logger = loggerFactory.CreateLogger<LifterService>();
            _capPublisher = capPublisher;
        }

        /// <summary>
        /// Returns false only when PublishAsync reports failure; exceptions from client creation or
        /// publishing are not caught and reach the caller.
        /// </summary>
        public override async Task<bool> PushRealtimeAsync(PushLiferItemRequest item, AuthInfo auth)
        {
            bool isSuccessful = false;

            // The device id derived from the channel names both the client identity and a topic
            // segment, so a realtime message is always posted under the same device it registered
            // as.
            string deviceId = item.Channel.GetDeviceId();

            var client = _clientFactory.CreateClient(new MQTTClientOptions
            {
                AuthUri = new Uri(auth.EndPoint),
                AuthId = auth.AppKey,
                Secret = auth.AppSecret,

                ProductId = PRODUCT_ID,
                ProductSecret = PRODUCT_SECRET,
                DeviceId = deviceId
            });

            try
            {
                // The topic suffix and Method both say realtime and must stay paired. Weight is
                // scaled by 1000 (1.5 becomes 1500), and LoadPercentage is always 100. DoorState
                // is cast to CageStatus by number, so value 2 becomes CageStatus 2, also where no
                // member is named for it.
                isSuccessful = await client.PublishAsync(
                        $"/iot/{PRODUCT_ID}/{deviceId}/thing/event/realtime/post",
                        new EventMessage<LifterRealtimeRequest>
                        {
                            Id = item.Id,
                            Method = "thing.event.realtime.post",
                            Parameters = new LifterRealtimeRequest
                            {
                                UserNumber = item.PeopleCount,
                                Load = item.Weight * 1000,
                                LoadPercentage = 100,
                                Height = item.Height,
                                Speed = item.Speed,
                                Floor = item.Floor.ToInt(),
                                WindSpeed = item.WindSpeed,
                                DipAngle = item.ObliguityX,
                                CageStatus = (CageStatus)item.DoorState,
                                DateTime = item.Time
                            }
                        });
            }
            finally
            {
                // Disposal sits in finally so the client is released even when publishing throws.
                client.Dispose();
            }

            return isSuccessful;
        }

        /// <summary>
        /// Same flow as PushRealtimeAsync, but Load takes MaxWeight unscaled, DateTime is the work
        /// end time, and the warning, alarm and sensor status fields are left null.
        /// </summary>
        public override async Task<bool> PushWorkAsync(PushLiferWorkRequest item, AuthInfo auth)
        {
            bool isSuccessful = false;

            string deviceId = item.Channel.GetDeviceId();

            var client = _clientFactory.CreateClient(new MQTTClientOptions
            {
                AuthUri = new Uri(auth.EndPoint),
                AuthId = auth.AppKey,
                Secret = auth.AppSecret,

                ProductId = PRODUCT_ID,
                ProductSecret = PRODUCT_SECRET,
                DeviceId = deviceId
            });

            try
            {
                isSuccessful = await client.PublishAsync(
                    $"/iot/{PRODUCT_ID}/{deviceId}/thing/event/cycle/post",
                    new EventMessage<LifterCycleRequest>
                    {
                        Id = item.Id,
                        Method = "thing.event.cycle.post",
                        Parameters = new LifterCycleRequest
                        {
                            UserNumber = item.PeopleCount,
                            Load = item.MaxWeight,
                            MaxLoadPercentage = 100,
                            StartHeight = item.StartHeight,
                            EndHeight = item.EndHeight,
                            StartFloor = item.StartFloor.ToInt(),
                            EndFloor = item.EndFloor.ToInt(),
                            StartDatetime = item.WorkStartTime,
                            EndDatetime = item.WorkEndTime,
                            MaxSpeed = item.MaxSpeed,
                            MaxWindSpeed = item.MaxWindSpeed,
                            MaxWindScale = item.MaxWindLevel,
                            MaxDipAngle = item.MaxObliguityX,
                            DateTime = item.WorkEndTime
                        }
                    });
            }
            finally
            {
                client.Dispose();
            }

            return isSuccessful;
        }
    }
}
