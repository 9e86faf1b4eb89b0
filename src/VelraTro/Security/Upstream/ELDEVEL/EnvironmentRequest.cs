/*
 * Environmental monitoring payload: air quality index, PM10, PM2.5, temperature, humidity, wind
 * speed and noise as decimals, wind direction as text, and the reading time.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class EnvironmentRequest : IRequest, IEntity
    {
        [JsonProperty("aqi")]
        public decimal AQI { get; set; }

        [JsonProperty("pm10")]
        public decimal PM10 { get; set; }

        [JsonProperty("pm25")]
        public decimal PM25 { get; set; }

        [JsonProperty("temperature")]
        public decimal Temperature { get; set; }

        [JsonProperty("humidity")]
        public decimal Humidity { get; set; }

        [JsonProperty("windSpeed")]
        public decimal WindSpeed { get; set; }

        /// <summary>
        /// Direction is free text; no format is checked here.
        /// </summary>
        [JsonProperty("windDirection")]
        public string WindDirection { get; set; }

        [JsonProperty("noise")]
        public decimal Noise { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
