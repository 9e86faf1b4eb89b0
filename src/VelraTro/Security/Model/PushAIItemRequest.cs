using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// One AI camera alarm: the camera, the image and the detection box in pixels.
    /// </summary>
    public class PushAIItemRequest
    {
        public long Id { get; set; }

        public string Channel { get; set; }

        public string CameraId { get; set; }

        public AIType Type { get; set; }

        public string ImageUrl { get; set; }

        public int PositionX { get; set; }

        public int PositionY { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public DateTime Time { get; set; }
    }
}
