/*
 * Wraps an MQTTnet client as a JSON publish/subscribe channel to one broker, using MQTT 3.1.1, a
 * fresh random client id and a clean session. Every publish, subscribe and unsubscribe first calls
 * ConnectAsync, so no separate start call is needed. On first use ConnectAsync attaches the
 * disconnect, connect and message handlers, and then it connects if the client is not connected.
 * Incoming messages are routed by exact topic to callbacks kept in a concurrent map. Typed bodies
 * go through one lazily built settings object shared by all instances, and Dispose marks the
 * instance so the disconnect handler stops reconnecting.
 */
using VelraTro.Model;
using VelraTro.Security.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MQTTnet;
using MQTTnet.Formatter;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class MQTTClient : IMQTTClient, IDisposable
    {
        #region Property

        /// <summary>
        /// Built on first read and then reused by every instance: compact output, nulls omitted,
        /// unknown members ignored, dates read as local time, and the project's date converter
        /// added once.
        /// </summary>
        private static JsonSerializerSettings JsonSettings
        {
            get
            {
                if (null == _jsonSettings)
                {
                    _jsonSettings = new JsonSerializerSettings()
                    {
                        Formatting = Formatting.None,
                        TypeNameHandling = TypeNameHandling.None,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        DateTimeZoneHandling = DateTimeZoneHandling.Local,
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    _jsonSettings.Converters.Add(new JsonDateTimeConverter());
                }

                return _jsonSettings;
            }
        }
        /// <summary>
        /// Maps a trimmed topic name to its raw-string callback; SubscribeInternalAsync fills it,
        /// UnsubscribeAsync empties it, and the message handler reads it, possibly on another
        /// thread.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<string>> _subscribes = new ConcurrentDictionary<string, Action<string>>();
        private readonly IHostApplicationLifetime _appLifetime;
        private readonly IMqttClient _client = null;
        private readonly IServiceProvider _service;
        private readonly MqttClientOptions _options = null;
        private readonly ILogger _logger;
        /// <summary>
        /// Set by Dispose and read by the disconnect handler to decide whether to reconnect.
        /// </summary>
        private bool _isDispose = false;
        /// <summary>
        /// Guards ConnectAsync so the event handlers are attached once per instance rather than on
        /// every call.
        /// </summary>
        private bool _isInitialize = false;
        private static JsonSerializerSettings _jsonSettings = null;

        #endregion

        public MQTTClient(IServiceProvider service, Uri uri, string userName, string password)
        {
            _isDispose = false;
            _service = service;
            _appLifetime = service.GetRequiredService<IHostApplicationLifetime>();
            _logger = service.GetRequiredService<ILoggerFactory>().CreateLogger<MQTTClient>();
            // Only the host and port of the URI are used; the client id is a 32-character hex
            // GUID, so each instance appears to the broker as a new client.
            _client = service.GetRequiredService<MqttClientFactory>().CreateMqttClient();
            _options = new MqttClientOptionsBuilder()
                .WithTcpServer(uri.Host, uri.Port, AddressFamily.Unspecified)
                .WithCredentials(userName, password)
                .WithClientId(Guid.NewGuid().ToString("N"))
                .WithCleanSession(true)
                .WithProtocolVersion(MqttProtocolVersion.V311)
                .Build();
        }

        #region Publis/Subscribe/Unsubscribe

        public Task<bool> PublishAsync<TBody>(string topicName, TBody body)
        {
            // A body without a value is not sent, and the call reports success.
            if (body.HasVal())
            {
                return PublishAsync(topicName, JsonConvert.SerializeObject(body, JsonSettings));
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Connects on demand and sends the payload at QoS 2 without retain. If connecting,
        /// publishing or the reason code fails, it logs the error and returns false instead of
        /// throwing.
        /// </summary>
        public async Task<bool> PublishAsync(string topicName, string body)
        {
            bool result = true;
            try
            {
                await ConnectAsync();
                var message = new MqttApplicationMessageBuilder()
                    .WithTopic(topicName.Trim())
                    .WithPayload(body)
                    .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.ExactlyOnce)
                    .WithRetainFlag(false)
                    .Build();

                MqttClientPublishResult publishResult = await _client.PublishAsync(message);
                // A non-success reason code becomes an exception carrying the reason code, reason
                // string and user properties, so it takes the same log-and-return-false path as
                // transport errors.
                if (publishResult.ReasonCode != MqttClientPublishReasonCode.Success)
                {
                    StringBuilder sb = new StringBuilder();
                    if (publishResult.HasVal())
                    {
                        sb.AppendLine($"ReasonCode：{publishResult.ReasonCode}");
                        sb.AppendLine($"ReasonString：{publishResult.ReasonString}");

                        if (publishResult.UserProperties.HasVal())
                        {
                            foreach (var prop in publishResult.UserProperties)
                            {
                                sb.AppendLine($"{prop.Name}={prop.Value}");
                            }
                        }
                    }

                    throw new UpstreamException($"MQTT 推送失败,详细信息：{sb}");
                }

                result = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                result = false;
            }

            return result;
        }

        public Task SubscribeAsync<TBody>(string topicName, Action<TBody> callback)
        {
            // Empty payloads are skipped; others are deserialized to TBody with the shared
            // settings before the callback runs.
            return SubscribeInternalAsync(topicName, result =>
            {
                if (result.HasVal())
                {
                    callback.Invoke(JsonConvert.DeserializeObject<TBody>(result, JsonSettings));
                }
            });
        }

        private async Task SubscribeInternalAsync(string topicName, Action<string> callback)
        {
            // Do not subscribe repeatly.
            if (topicName.HasVal() && !_subscribes.ContainsKey(topicName.Trim()))
            {
                await ConnectAsync();

                string tName = topicName.Trim();
                MqttTopicFilter topicFilter = new MqttTopicFilterBuilder()
                    .WithTopic(tName)
                    .WithExactlyOnceQoS()
                    .Build();

                // The callback is stored before the broker subscription is sent, so a message
                // delivered right after subscribing already finds its handler.
                _subscribes.GetOrAdd(tName, callback);
                await _client.SubscribeAsync(topicFilter);
            }
        }

        public async Task UnsubscribeAsync(string topicName)
        {
            if (topicName.HasVal())
            {
                await ConnectAsync();
                string tName = topicName.Trim();
                // The broker unsubscribe runs before the callback is dropped, so messages arriving
                // until then still reach it.
                await _client.UnsubscribeAsync(tName);

                _subscribes.TryRemove(tName, out Action<string> _);
            }
        }

        #endregion

        public void Dispose()
        {
            // Set before disconnecting so the DisconnectedAsync handler sees it and does not
            // reconnect.
            _isDispose = true;

            if (_client.IsConnected)
            {
                _client.DisconnectAsync();
            }
            _client.Dispose();
        }

        #region Private

        private async Task ConnectAsync()
        {
            if (!_isInitialize)
            {
                // On any disconnect, unless disposed, waits one second and then reconnects; the
                // reconnect is cancelled once the host begins stopping.
                _client.DisconnectedAsync += async e =>
                {
                    _logger.LogInformation("=====================================================MQTT 断开连接=========================================================================");
                    if (!_isDispose)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1));
                        await _client.ReconnectAsync(_appLifetime.ApplicationStopping);
                    }
                };

                // Raised on every successful connection, reconnects included, and logs whether the
                // broker reported an existing session.
                _client.ConnectedAsync += e =>
                {
                    MqttClientConnectResult connectResult = e.ConnectResult;
                    if (connectResult.IsSessionPresent)
                    {
                        _logger.LogInformation("=====================================================MQTT 连接成功，会话已存在=========================================================================");
                    }
                    else
                    {
                        _logger.LogInformation("=====================================================MQTT 连接成功，没有现有会话=========================================================================");
                    }
                    _logger.LogDebug(connectResult.ToString(SerializerFormat.Xml));
                    return Task.CompletedTask;
                };

                // Looks up the message's exact topic string, so only messages whose topic equals a
                // trimmed subscribed name reach a callback; others are only logged.
                _client.ApplicationMessageReceivedAsync += e =>
                {
                    string topicName = e.ApplicationMessage.Topic;
                    string payload = e.ApplicationMessage.ConvertPayloadToString();
                    _logger.LogDebug($"订阅消息->{topicName}：{payload}");

                    if (_subscribes.TryGetValue(topicName, out Action<string> callback))
                    {
                        callback?.Invoke(payload);
                    }

                    return Task.CompletedTask;
                };

                _isInitialize = true;
            }

            // Connects only when not already connected, and logs the session flag and connect
            // result separately from the ConnectedAsync handler.
            if (!_client.IsConnected)
            {
                var connectResult = await _client.ConnectAsync(_options);
                if (connectResult.IsSessionPresent)
                {
                    _logger.LogInformation("======================================================2、MQTT 连接成功，会话已存在=========================================================================");
                }
                else
                {
                    _logger.LogInformation("=====================================================2、MQTT 连接成功，没有现有会话=========================================================================");
                }
                _logger.LogDebug(connectResult.ToString(SerializerFormat.Xml));
            }
        }

        #endregion
    }
}
