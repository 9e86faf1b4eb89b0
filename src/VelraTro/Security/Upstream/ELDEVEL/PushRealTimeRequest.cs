/*
 * Meter reading push sent as JSON. The request path is empty, so the target is the base class's
 * signed method/timestamp/sign URL. The body adds the device number, reading and collection time
 * to the inherited project code.
 */
using System;
using System.ComponentModel;
using VelraTro.Security.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    [PostRequest("", "application/json")]
    public class PushRealTimeRequest : BaseRequest
    {
        public PushRealTimeRequest(Uri baseUri, string method, string projectCode, string appSecret, string keyword) : base(baseUri, method, projectCode, appSecret, keyword)
        {
        }

        /// <summary>
        /// The display labels are metadata only; the JSON keys come from JsonProperty.
        /// </summary>
        [DisplayName("设备编号")]
        [JsonProperty("deviceSn")]
        public virtual string Channel { get; set; }

        [DisplayName("表读数")]
        [JsonProperty("meterValue")]
        public virtual decimal Value { get; set; }

        [DisplayName("数据采集时间")]
        [JsonProperty("meterTime")]
        public virtual DateTime Time { get; set; }
    }
}
