/*
 * Base for requests whose URL path carries the method name, a timestamp and an MD5 signature. The
 * signature is computed once in the constructor. Derived requests add their body fields and
 * inherit the signed endpoint.
 */
using System;
using VelraTro.Common.DEncrypt;
using VelraTro.Security.Model;
using Newtonsoft.Json;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public abstract class BaseRequest : RequestBase
    {
        private readonly long _timestamp;
        private string _sign;

        private readonly string _method;
        private readonly string _appSecret;
        private readonly string _keyword;

        private readonly Uri _baseUri;
        private Uri _endPointBaseUri;

        public BaseRequest(Uri baseUri, string method, string projectCode, string appSecret, string keyword)
        {
            _baseUri = baseUri;
            _method = method;
            _timestamp = DateTime.Now.ToTicks();
            _appSecret = appSecret;
            _keyword = keyword;

            ProjectCode = projectCode;
            // Lowercased MD5 of the app secret, then a query-style string, then the app secret
            // again. For example, secret s, project p, method m, timestamp 5 and keyword k hash
            // "sprojectCode=p&method=m&timestamp=5&keyword=ks". Changing ProjectCode afterwards
            // does not change the signature.
            _sign = MD5.Encrypt($"{_appSecret}projectCode={projectCode}&method={_method}&timestamp={_timestamp}&keyword={_keyword}{_appSecret}").ToLower();
            EndPointBaseUri = baseUri;
        }

        [Model.NotParameter]
        public override Uri EndPointBaseUri
        {
            get
            {
                return _endPointBaseUri;
            }
            set
            {
                // Resolves "method/timestamp/sign" relative to the assigned base. Under Uri rules,
                // a base without a trailing slash loses its last path segment.
                _endPointBaseUri = new Uri(value, $"{_method}/{_timestamp}/{_sign}");
            }
        }

        [JsonProperty("projectCode")]
        public virtual string ProjectCode { get; set; }
    }
}
