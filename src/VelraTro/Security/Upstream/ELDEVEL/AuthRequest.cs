/*
 * Builds the signed form POST that registers a device. Values are copied from MQTTClientOptions.
 * Both secrets are marked NotParameter so they are not sent as form fields, and only the Sign
 * header derived from them leaves the process.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using VelraTro.Security.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    [PostRequest("/device/open/register", "application/x-www-form-urlencoded")]
    public class AuthRequest : RequestBase
    {
        /// <summary>
        /// With null options every field stays null and only Timestamp is set; the parameterless
        /// constructor takes this path.
        /// </summary>
        public AuthRequest(MQTTClientOptions options)
        {
            if (options != null)
            {
                EndPointBaseUri = options.AuthUri;
                this.AuthId = options.AuthId;
                this.Secret = options.Secret;

                this.ProductId = options.ProductId;
                this.ProductSecret = options.ProductSecret;
                this.DeviceId = options.DeviceId;
            }

            // The timestamp is fixed at construction. Sign is recomputed on each read from the
            // current properties, so it changes only if a field is reassigned.
            Timestamp = DateTime.Now.ToTicks();
        }


        public AuthRequest() : this(null)
        {
        }

        [Model.NotParameter]
        public override Uri EndPointBaseUri { get; set; }

        [JsonProperty("authId")]
        public string AuthId { get; set; }

        [Model.NotParameter]
        public string Secret { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [Model.NotParameter]
        public string ProductSecret { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }

        [Model.Head("Sign")]
        public string Sign
        {
            get
            {
                // The key is the two secrets joined with no separator, and the message lists
                // fields in a fixed order. For example, authId a, deviceId d, productId p and
                // timestamp 5 give "authId_a_deviceId_d_productId_p_timestamp_5". A null field is
                // interpolated as empty text.
                var secret = $"{Secret}{ProductSecret}";
                var message = $"authId_{AuthId}_deviceId_{DeviceId}_productId_{ProductId}_timestamp_{Timestamp}";

                return HmacSHA256(message, secret);
            }
        }

        /// <summary>
        /// Encodes key and message as UTF-8 and returns the 32-byte HMAC-SHA256 as lowercase hex,
        /// always 64 characters.
        /// </summary>
        private string HmacSHA256(string message, string secret)
        {
            string hash = string.Empty;
            secret = secret ?? "";
            Encoding encoding = Encoding.UTF8;
            byte[] keyByte = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);

            using (var hmac = new HMACSHA256(keyByte))
            {
                var hashMessage = hmac.ComputeHash(messageBytes);
                var sb = new StringBuilder();
                for (int i = 0; i < hashMessage.Length; i++)
                {
                    sb.Append(hashMessage[i].ToString("x2"));
                }

                hash = sb.ToString();
            }

            return hash;
        }
    }
}
