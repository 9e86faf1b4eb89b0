/*
 * Registration reply carrying the MQTT username, the password (JSON key "secret") and the broker
 * addresses.
 */
using VelraTro.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class AuthResponse : IResponse, IEntity
    {
        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("secret")]
        public string Password { get; set; }

        [JsonProperty("endpoints")]
        public Endpoints Endpoints { get; set; }
    }

    /// <summary>
    /// Holds one broker address string per transport (ssl, tcp, wss, ws); a transport missing from
    /// the JSON stays null.
    /// </summary>
    public class Endpoints
    {
        [JsonProperty("ssl")]
        public string Ssl { get; set; }

        [JsonProperty("tcp")]
        public string Tcp { get; set; }

        [JsonProperty("wss")]
        public string Wss { get; set; }

        [JsonProperty("ws")]
        public string Ws { get; set; }
    }
}
