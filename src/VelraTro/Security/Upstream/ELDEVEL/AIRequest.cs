/*
 * Payload for an AI image event: which algorithm ran, the source and result image addresses, a
 * detection box given by its top-left and bottom-right corners, the device, and the time. The
 * property names below are the JSON keys.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class AIRequest : IRequest, IEntity
    {
        [JsonProperty("algorithmId")]
        public AlgorithmId AlgorithmId { get; set; }

        [JsonProperty("sourceImageUrl")]
        public string SourceImageUrl { get; set; }

        [JsonProperty("targetImageUrl")]
        public string TargetImageUrl { get; set; }

        /// <summary>
        /// Box corners are strings, so no numeric format or range is checked here.
        /// </summary>
        [JsonProperty("leftTopX")]
        public string LeftTopX { get; set; }

        [JsonProperty("leftTopY")]
        public string LeftTopY { get; set; }

        [JsonProperty("rightBottomX")]
        public string RightBottomX { get; set; }

        [JsonProperty("rightBottomY")]
        public string RightBottomY { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
