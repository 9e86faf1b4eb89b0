using System;
using System.Threading.Tasks;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    /// <summary>
    /// A client connected to the provider's MQTT broker with the credentials of one registered
    /// device.
    /// </summary>
    public interface IMQTTClient : IDisposable
    {
        /// <summary>
        /// Publishes the body as JSON; false when the broker did not take it.
        /// </summary>
        Task<bool> PublishAsync<TBody>(string topicName, TBody body);

        /// <summary>
        /// Publishes the text as it is; false when the broker did not take it.
        /// </summary>
        Task<bool> PublishAsync(string topicName, string body);

        /// <summary>
        /// Hands each JSON message on the topic to the callback as TBody.
        /// </summary>
        Task SubscribeAsync<TBody>(string topicName, Action<TBody> callback);

        Task UnsubscribeAsync(string topicName);
    }
}
