/*
 * Checks each push job end to end. A request goes to a registered upstream service, and the
 * message it publishes is read back from the fixture's broker. Each test resolves a service,
 * pushes one or two items with the fixture's auth, and asserts on the JSON the broker received.
 * That JSON is the method name, id and params on the topic built from the product, device and
 * event. The assertions show how request fields are renamed, scaled or converted on the way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.Abstractions.Electricmeter;
using VelraTro.Security.Upstream.Abstractions.Environment;
using Xunit;

namespace VelraTro.Security.Upstream.ELDEVEL.Tests
{
    /// <summary>
    /// Each push job through the registered services, read back at the stand-in's broker.
    /// </summary>
    public class PushTests : IClassFixture<PlatformFixture>
    {
        /// <summary>
        /// Formatted with the device id and the event name; the device id is the request channel
        /// with its dot removed, so "hoist.1" posts under "hoist1".
        /// </summary>
        private const string Topic = "/iot/YOUR_PRODUCT_ID/{0}/thing/event/{1}/post";
        /// <summary>
        /// One fixed time, so the formatted datetime strings in the assertions are predictable.
        /// </summary>
        private static readonly DateTime Time = new DateTime(2026, 12, 18, 9, 30, 15);
        private readonly PlatformFixture _platform;

        public PushTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task LifterRealtimeArrivesOnEveryPushOfTheDevice()
        {
            var lifter = _platform.Services.GetRequiredService<BaseLifterService>();

            Assert.True(await lifter.PushRealtimeAsync(new PushLiferItemRequest { Id = 1, Channel = "hoist.1", Weight = 1.5m, Floor = "11", DoorState = DoorState.Open, Time = Time }, _platform.Auth));
            Assert.True(await lifter.PushRealtimeAsync(new PushLiferItemRequest { Id = 2, Channel = "hoist.1", Weight = 0.8m, Floor = "12", Time = Time }, _platform.Auth));

            // Both pushes share the channel, so both arrive on one topic in push order.
            var received = _platform.ReceivedOn(string.Format(Topic, "hoist1", "realtime"));
            Assert.Equal(2, received.Length);
            Assert.Equal("thing.event.realtime.post", (string)received[0]["method"]);
            // A realtime weight of 1.5 arrives as load 1500, so it is multiplied by 1000 on the
            // way.
            Assert.Equal(1500m, (decimal)received[0]["params"]["load"]);
            Assert.Equal(11, (int)received[0]["params"]["floor"]);
            Assert.Equal((int)CageStatus.Open, (int)received[0]["params"]["cageStatus"]);
            // Times are written as "yyyy-MM-dd HH:mm:ss" text.
            Assert.Equal("2026-12-18 09:30:15", (string)received[0]["params"]["datetime"]);
            // The request Id becomes the message id.
            Assert.Equal(2, (long)received[1]["id"]);
        }

        [Fact]
        public async Task LifterWorkCycleArrives()
        {
            var lifter = _platform.Services.GetRequiredService<BaseLifterService>();

            Assert.True(await lifter.PushWorkAsync(new PushLiferWorkRequest { Id = 3, Channel = "hoist.2", MaxWeight = 1.2m, StartFloor = "1", EndFloor = "9", WorkStartTime = Time, WorkEndTime = Time.AddMinutes(2) }, _platform.Auth));

            var cycle = Assert.Single(_platform.ReceivedOn(string.Format(Topic, "hoist2", "cycle")));
            Assert.Equal("thing.event.cycle.post", (string)cycle["method"]);
            // Unlike realtime, the work cycle's MaxWeight of 1.2 arrives unscaled.
            Assert.Equal(1.2m, (decimal)cycle["params"]["load"]);
            Assert.Equal(9, (int)cycle["params"]["endFloor"]);
            // 09:32:15 is Time plus two minutes, so the cycle datetime comes from WorkEndTime, not
            // WorkStartTime.
            Assert.Equal("2026-12-18 09:32:15", (string)cycle["params"]["datetime"]);
        }

        [Fact]
        public async Task AIAlarmArrivesAsOneRecordOfItsAlgorithm()
        {
            var ai = _platform.Services.GetRequiredService<BaseAIService>();

            Assert.True(await ai.PushRealTimeAsync(new PushAIItemRequest { Id = 100, Channel = "cam.1", CameraId = "c1", Type = AIType.Fire, ImageUrl = "http://img/1.jpg", PositionX = 10, PositionY = 20, Width = 30, Height = 40, Time = Time }, _platform.Auth));

            var record = Assert.Single(_platform.ReceivedOn(string.Format(Topic, "cam1", "record")));
            // The record id is the request Id plus the algorithm number, e.g. 100 plus the Fire
            // algorithm's value.
            Assert.Equal(100 + (int)AlgorithmId.Fire, (long)record["id"]);
            Assert.Equal((int)AlgorithmId.Fire, (int)record["params"]["algorithmId"]);
            // The box is sent as corners: the right bottom is position plus size, 10+30=40 and
            // 20+40=60, all as strings.
            Assert.Equal(new[] { "10", "20", "40", "60" }, new[] { "leftTopX", "leftTopY", "rightBottomX", "rightBottomY" }.Select(k => (string)record["params"][k]));
            // deviceId inside params is the camera id, not the channel-based topic device.
            Assert.Equal("c1", (string)record["params"]["deviceId"]);
        }

        [Fact]
        public async Task ElectricmeterReadingArrives()
        {
            var meter = _platform.Services.GetRequiredService<BaseElectricmeterService>();

            Assert.True(await meter.PushRealTimeAsync(new PushElectricmeterItemRequest { Id = 4, Channel = "meter.1", TotalWattage = 123.45m, Time = Time }, _platform.Auth));

            var record = Assert.Single(_platform.ReceivedOn(string.Format(Topic, "meter1", "record")));
            Assert.Equal("thing.event.record.post", (string)record["method"]);
            Assert.Equal(123.45m, (decimal)record["params"]["reading"]);
        }

        [Fact]
        public async Task EnvironmentReadingArrivesWithTheWindDirectionText()
        {
            var environment = _platform.Services.GetRequiredService<BaseEnvironmentService>();

            Assert.True(await environment.PushRealTimeAsync(new PushEnvironmentItemRequest { Id = 5, Channel = "env.1", PM25 = 35m, WindDirection = WindDirection.SouthEast, Time = Time }, _platform.Auth));

            var record = Assert.Single(_platform.ReceivedOn(string.Format(Topic, "env1", "record")));
            // AQI was not set on the request and arrives as 0.
            Assert.Equal(0m, (decimal)record["params"]["aqi"]);
            Assert.Equal(35m, (decimal)record["params"]["pm25"]);
            // The wind direction enum is sent as text rather than as a number.
            Assert.Equal("东南", (string)record["params"]["windDirection"]);
        }
    }
}
