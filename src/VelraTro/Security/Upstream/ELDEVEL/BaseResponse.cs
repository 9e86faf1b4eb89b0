/*
 * Response envelope with a code, a message and typed data; a response counts as successful only
 * when the code is exactly 200.
 */
using VelraTro.Security.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class BaseResponse<TData> : ResponseBase
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("msg")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public TData Data { get; set; }

        public override bool IsSuccessful => Code.Equals(200);
    }

    /// <summary>
    /// Untyped variant for replies whose data is not inspected.
    /// </summary>
    public class BaseResponse : BaseResponse<object>
    {
    }
}
