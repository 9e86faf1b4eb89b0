/*
 * Envelope for every published event: id, fixed version, method name, typed params and a send
 * time.
 */
using System;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class EventMessage<TParameters>
    {
        public EventMessage()
        {
            // Time is stamped at construction, so it marks when the message object was built, not
            // when the reading was taken.
            this.Time = DateTime.Now.ToTicks();
        }

        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Read-only but still serialized, so every message carries version 1.0.
        /// </summary>
        [JsonProperty("version")]
        public string Version => "1.0";

        [JsonProperty("params")]
        public TParameters Parameters { get; set; }

        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }
    }
}
