/*
 * A single decimal reading with its timestamp, read from the "reading" and "datetime" keys.
 */
using System;
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class BaseRecord : IResponse, IEntity
    {
        [JsonProperty("reading")]
        public decimal Reading { get; set; }

        [JsonProperty("datetime")]
        public DateTime DateTime { get; set; }
    }
}
