/*
 * Payload for one tower-crane work cycle. It pairs a start snapshot and an end snapshot, each with
 * load, ratio, amplitude, torque, rotation, height, wind speed, tilt, status strings and time. It
 * then adds cycle-wide peaks and the time of the record.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class TowerCycleRequest : IRequest, IEntity
    {
        /// <summary>
        /// Start fields describe the crane at the moment the cycle begins.
        /// </summary>
        [JsonProperty("startLoad")]
        public decimal StartLoad { get; set; }

        [JsonProperty("startRatio")]
        public decimal StartRatio { get; set; }

        [JsonProperty("startAmplitude")]
        public decimal StartAmplitude { get; set; }

        [JsonProperty("startTorque")]
        public decimal StartTorque { get; set; }

        [JsonProperty("startRotation")]
        public decimal StartRotation { get; set; }

        [JsonProperty("startHeight")]
        public decimal StartHeight { get; set; }

        [JsonProperty("startWindSpeed")]
        public decimal StartWindSpeed { get; set; }

        [JsonProperty("startDipAngle")]
        public decimal StartDipAngle { get; set; }

        /// <summary>
        /// Start statuses are free-form strings with no format checked here.
        /// </summary>
        [JsonProperty("startWarningStatus")]
        public string StartWarningStatus { get; set; }

        [JsonProperty("startAlarmStatus")]
        public string StartAlarmStatus { get; set; }

        [JsonProperty("startSensorStatus")]
        public string StartSensorStatus { get; set; }

        [JsonProperty("startDatetime")]
        public DateTime StartDatetime { get; set; }

        /// <summary>
        /// End fields mirror the start fields one for one and describe the crane when the cycle
        /// ends.
        /// </summary>
        [JsonProperty("endLoad")]
        public decimal EndLoad { get; set; }

        [JsonProperty("endRatio")]
        public decimal EndRatio { get; set; }

        [JsonProperty("endAmplitude")]
        public decimal EndAmplitude { get; set; }

        [JsonProperty("endTorque")]
        public decimal EndTorque { get; set; }

        [JsonProperty("endRotation")]
        public decimal EndRotation { get; set; }

        [JsonProperty("endHeight")]
        public decimal EndHeight { get; set; }

        [JsonProperty("endWindSpeed")]
        public decimal EndWindSpeed { get; set; }

        [JsonProperty("endDipAngle")]
        public decimal EndDipAngle { get; set; }

        /// <summary>
        /// End statuses are free-form strings, the same as the start ones.
        /// </summary>
        [JsonProperty("endWarningStatus")]
        public string EndWarningStatus { get; set; }

        [JsonProperty("endAlarmStatus")]
        public string EndAlarmStatus { get; set; }

        [JsonProperty("endSensorStatus")]
        public string EndSensorStatus { get; set; }

        [JsonProperty("endDatetime")]
        public DateTime EndDatetime { get; set; }

        /// <summary>
        /// From here on, the values summarise the whole cycle rather than one moment.
        /// </summary>
        [JsonProperty("ratio")]
        public decimal Ratio { get; set; }

        /// <summary>
        /// MaxTorque is given alongside the load, rated load and amplitude recorded at that same
        /// peak.
        /// </summary>
        [JsonProperty("maxTorque")]
        public decimal MaxTorque { get; set; }

        [JsonProperty("maxTorqueLoad")]
        public decimal MaxTorqueLoad { get; set; }

        [JsonProperty("maxTorqueRatedLoad")]
        public decimal MaxTorqueRatedLoad { get; set; }

        [JsonProperty("maxTorqueAmplitude")]
        public decimal MaxTorqueAmplitude { get; set; }

        [JsonProperty("maxWindSpeed")]
        public decimal MaxWindSpeed { get; set; }

        /// <summary>
        /// Integer, unlike the decimal measurements, so it carries a count or code rather than a
        /// reading.
        /// </summary>
        [JsonProperty("windSpeedAlarm")]
        public int WindSpeedAlarm { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
