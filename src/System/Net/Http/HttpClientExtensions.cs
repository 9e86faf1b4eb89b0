using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using VelraTro.Security.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace System.Net.Http
{
    public static class HttpClientExtensions
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new JsonDateTimeConverter() } });

        /// <summary>
        /// POSTs the request to its [PostRequest] path under EndPointBaseUri and reads the JSON
        /// reply. The public properties without [NotParameter] or [Head] make the body, named by
        /// their [JsonProperty]: form fields or one JSON object, as the content type says. Each
        /// [Head] property goes as a header of its name.
        /// </summary>
        public static async Task<TResponse> ExecuteAsyc<TResponse>(this HttpClient httpClient, RequestBase request)
        {
            PostRequestAttribute post = request.GetType().GetCustomAttribute<PostRequestAttribute>();
            using var message = new HttpRequestMessage(HttpMethod.Post, new Uri(request.EndPointBaseUri, post.Path));

            JObject body = new JObject();
            foreach (PropertyInfo property in request.GetType().GetProperties())
            {
                if (property.IsDefined(typeof(NotParameterAttribute)))
                {
                    continue;
                }

                object value = property.GetValue(request);
                HeadAttribute head = property.GetCustomAttribute<HeadAttribute>();
                if (head != null)
                {
                    message.Headers.TryAddWithoutValidation(head.Name, Convert.ToString(value));
                    continue;
                }

                string name = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                body[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
            }

            if (post.ContentType == "application/x-www-form-urlencoded")
            {
                message.Content = new FormUrlEncodedContent(body.Properties().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.ToString())));
            }
            else
            {
                message.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, post.ContentType);
            }

            using HttpResponseMessage response = await httpClient.SendAsync(message);
            return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync());
        }
    }
}
