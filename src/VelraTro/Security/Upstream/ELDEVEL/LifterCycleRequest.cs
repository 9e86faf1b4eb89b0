/*
 * Payload for one completed hoist run: start and end height, floor and time, the rider count, and
 * the peak load, speed, wind and tilt during the run. LifterService fills every field except the
 * three status strings, which are therefore serialized as null.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class LifterCycleRequest : IRequest, IEntity
    {
        [JsonProperty("startHeight")]
        public decimal StartHeight { get; set; }

        [JsonProperty("startFloor")]
        public int StartFloor { get; set; }

        [JsonProperty("startDatetime")]
        public DateTime StartDatetime { get; set; }

        [JsonProperty("endHeight")]
        public decimal EndHeight { get; set; }

        [JsonProperty("endFloor")]
        public int EndFloor { get; set; }

        [JsonProperty("endDatetime")]
        public DateTime EndDatetime { get; set; }

        /// <summary>
        /// Rider count for the run; LifterService copies it from PeopleCount.
        /// </summary>
        [JsonProperty("userNumber")]
        public int UserNumber { get; set; }

        [JsonProperty("load")]
        public decimal Load { get; set; }

        /// <summary>
        /// LifterService always sends 100 here, whatever the load.
        /// </summary>
        [JsonProperty("maxLoadPercentage")]
        public decimal MaxLoadPercentage { get; set; }

        [JsonProperty("maxSpeed")]
        public decimal MaxSpeed { get; set; }

        [JsonProperty("maxWindSpeed")]
        public decimal MaxWindSpeed { get; set; }

        [JsonProperty("maxWindScale")]
        public decimal MaxWindScale { get; set; }

        [JsonProperty("maxDipAngle")]
        public decimal MaxDipAngle { get; set; }

        /// <summary>
        /// Warning, alarm and sensor states are plain strings with no format checked here.
        /// </summary>
        [JsonProperty("warningStatus")]
        public string WarningStatus { get; set; }

        [JsonProperty("alarmStatus")]
        public string AlarmStatus { get; set; }

        [JsonProperty("sensorStatus")]
        public string SensorStatus { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
