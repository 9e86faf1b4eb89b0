using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// One realtime hoist reading; the weight is in tonnes and the floor is the text the device shows.
    /// </summary>
    public class PushLiferItemRequest
    {
        public long Id { get; set; }

        public string Channel { get; set; }

        public int PeopleCount { get; set; }

        public decimal Weight { get; set; }

        public decimal Height { get; set; }

        public decimal Speed { get; set; }

        public string Floor { get; set; }

        public decimal WindSpeed { get; set; }

        public decimal ObliguityX { get; set; }

        public DoorState DoorState { get; set; }

        public DateTime Time { get; set; }
    }
}
