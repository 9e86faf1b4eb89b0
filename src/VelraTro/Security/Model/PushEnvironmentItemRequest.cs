/*
 * A plain data object for one dust, weather and noise reading, which the example fills from each
 * JSON item and hands to BaseEnvironmentService.PushRealTimeAsync.
 */
using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// One environment reading: dust, weather and noise.
    /// </summary>
    public class PushEnvironmentItemRequest
    {
        public long Id { get; set; }

        public string Channel { get; set; }

        public decimal PM10 { get; set; }

        public decimal PM25 { get; set; }

        public decimal Temperature { get; set; }

        public decimal Humidity { get; set; }

        public decimal WindSpeed { get; set; }

        /// <summary>
        /// Each member has a [Description] text, which EnumExtensions.GetText returns.
        /// </summary>
        public WindDirection WindDirection { get; set; }

        public decimal Noise { get; set; }

        public DateTime Time { get; set; }
    }
}
