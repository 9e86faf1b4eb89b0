/*
 * A plain data object for one meter reading, which the example fills from each JSON item and hands
 * to BaseElectricmeterService.PushRealTimeAsync.
 */
using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// One electric meter reading.
    /// </summary>
    public class PushElectricmeterItemRequest
    {
        public long Id { get; set; }

        public string Channel { get; set; }

        public decimal TotalWattage { get; set; }

        public DateTime Time { get; set; }
    }
}
