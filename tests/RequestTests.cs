/*
 * Checks the two request signatures without any server. The auth request must hash a fixed message
 * with HMAC-SHA256, and the push request must put the method, timestamp and an MD5 sign in its URL
 * path. Each expected value is computed independently in the test and compared with lowercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using VelraTro.Security.Upstream.ELDEVEL;
using Xunit;

namespace VelraTro.Security.Upstream.ELDEVEL.Tests
{
    public class RequestTests
    {
        [Fact]
        public void AuthRequestSignsTheDocumentedMessageWithBothSecrets()
        {
            var request = new AuthRequest(new MQTTClientOptions
            {
                AuthUri = new Uri("http://localhost/"),
                AuthId = "a",
                Secret = "s1",
                ProductId = "p",
                ProductSecret = "s2",
                DeviceId = "d"
            });
            // Sign is read after the timestamp is set and must match timestamp 5, so it reflects
            // the current Timestamp.
            request.Timestamp = 5;

            // The HMAC key is the account secret followed by the product secret.
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("s1s2"));
            // The message lists key_value pairs in key order, joined by underscores.
            string expected = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes("authId_a_deviceId_d_productId_p_timestamp_5"))).ToLower();

            Assert.Equal(expected, request.Sign);
        }

        [Fact]
        public void PushRealTimeRequestGoesToMethodTimestampAndMd5Sign()
        {
            long before = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            var request = new PushRealTimeRequest(new Uri("http://localhost/api/"), "m", "p", "s", "k");

            // The path is the base path, then method, timestamp and sign:
            // "/api/m/{timestamp}/{sign}".
            string[] segments = request.EndPointBaseUri.AbsolutePath.Split('/');
            Assert.Equal(new[] { "", "api", "m" }, segments[..3]);
            long timestamp = long.Parse(segments[3]);
            // The timestamp is in Unix milliseconds, taken while the request was built.
            Assert.InRange(timestamp, before, DateTimeOffset.Now.ToUnixTimeMilliseconds());

            // The MD5 input is the secret, then the query-style fields with keyword k, then the
            // secret again.
            string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes($"sprojectCode=p&method=m&timestamp={timestamp}&keyword=ks"))).ToLower();
            Assert.Equal(expected, segments[4]);
        }
    }
}
