/*
 * A plain data object for one finished hoist run, which the example fills from each JSON item and
 * hands to BaseLifterService.PushWorkAsync. Unlike PushLiferItemRequest, it holds the peaks of the
 * run and its start and end heights, floors and times, not one moment's reading.
 */
using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// One finished hoist run with its peaks.
    /// </summary>
    public class PushLiferWorkRequest
    {
        public long Id { get; set; }

        public string Channel { get; set; }

        public int PeopleCount { get; set; }

        public decimal MaxWeight { get; set; }

        public decimal StartHeight { get; set; }

        public decimal EndHeight { get; set; }

        public string StartFloor { get; set; }

        public string EndFloor { get; set; }

        public DateTime WorkStartTime { get; set; }

        public DateTime WorkEndTime { get; set; }

        public decimal MaxSpeed { get; set; }

        public decimal MaxWindSpeed { get; set; }

        public decimal MaxWindLevel { get; set; }

        public decimal MaxObliguityX { get; set; }
    }
}
