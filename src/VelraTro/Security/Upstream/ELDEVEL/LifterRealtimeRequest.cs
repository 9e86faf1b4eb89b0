/*
 * Snapshot of a hoist in motion: riders, load and load percentage, height, speed, floor, wind,
 * tilt, cage state and reading time. LifterService sets every field but WindScale, which is
 * therefore sent as 0.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class LifterRealtimeRequest : IRequest, IEntity
    {
        [JsonProperty("userNumber")]
        public int UserNumber { get; set; }

        [JsonProperty("load")]
        public decimal Load { get; set; }

        [JsonProperty("loadPercentage")]
        public decimal LoadPercentage { get; set; }

        [JsonProperty("height")]
        public decimal Height { get; set; }

        [JsonProperty("speed")]
        public decimal Speed { get; set; }

        [JsonProperty("floor")]
        public int Floor { get; set; }

        [JsonProperty("windSpeed")]
        public decimal WindSpeed { get; set; }

        [JsonProperty("windScale")]
        public decimal WindScale { get; set; }

        [JsonProperty("dipAngle")]
        public decimal DipAngle { get; set; }

        /// <summary>
        /// Serialized by Newtonsoft as the enum's number unless a converter elsewhere says
        /// otherwise.
        /// </summary>
        [JsonProperty("cageStatus")]
        public CageStatus CageStatus { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
