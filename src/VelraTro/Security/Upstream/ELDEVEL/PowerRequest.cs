/*
 * Three-phase power monitoring payload. Voltage, current and temperature are each reported per
 * phase A, B and C, alongside total active energy, active power, leak current and ambient
 * temperature, all as decimals, with the reading time.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class PowerRequest : IRequest, IEntity
    {
        [JsonProperty("aVoltage")]
        public decimal AVoltage { get; set; }

        [JsonProperty("bVoltage")]
        public decimal BVoltage { get; set; }

        [JsonProperty("cVoltage")]
        public decimal CVoltage { get; set; }

        [JsonProperty("aCurrent")]
        public decimal ACurrent { get; set; }

        [JsonProperty("bCurrent")]
        public decimal BCurrent { get; set; }

        [JsonProperty("cCurrent")]
        public decimal CCurrent { get; set; }

        /// <summary>
        /// Energy is the accumulated total and power the momentary value; both are plain decimals
        /// with no unit conversion here.
        /// </summary>
        [JsonProperty("activeEnergy")]
        public decimal ActiveEnergy { get; set; }

        [JsonProperty("activePower")]
        public decimal ActivePower { get; set; }

        /// <summary>
        /// Leak current is a single value, not one per phase.
        /// </summary>
        [JsonProperty("leakCurrent")]
        public decimal LeakCurrent { get; set; }

        [JsonProperty("aTemperature")]
        public decimal ATemperature { get; set; }

        [JsonProperty("bTemperature")]
        public decimal BTemperature { get; set; }

        [JsonProperty("cTemperature")]
        public decimal CTemperature { get; set; }

        [JsonProperty("envTemperature")]
        public decimal EnvTemperature { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
