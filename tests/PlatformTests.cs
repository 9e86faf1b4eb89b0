/*
 * Tests the platform client against the fixture's platform: the broker's subscribe, publish and
 * unsubscribe flow, registration through the client factory, and the signed meter push over HTTP.
 * Every test except the retry test shares one PlatformFixture and reads its services, auth
 * settings and platform configuration. The retry test builds its own service provider. That
 * provider's named HttpClient gets a scripted handler, so the retry policy is checked without any
 * network.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VelraTro.Model;
using Xunit;

namespace VelraTro.Security.Upstream.ELDEVEL.Tests
{
    /// <summary>
    /// Registration, the broker and the signed HTTP push against the stand-in; the retry policy of
    /// the registered HttpClient.
    /// </summary>
    public class PlatformTests : IClassFixture<PlatformFixture>
    {
        /// <summary>
        /// Shared across every test in the class through IClassFixture, so accounts added to its
        /// configuration stay for later tests.
        /// </summary>
        private readonly PlatformFixture _platform;

        public PlatformTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        /// <summary>
        /// Only the secret varies between callers, so a test can make registration pass or fail by
        /// what it passes here; AuthId comes from the fixture's app key unless a test overwrites
        /// it.
        /// </summary>
        private MQTTClientOptions Options(string secret) => new MQTTClientOptions
        {
            AuthUri = new Uri(_platform.Auth.EndPoint),
            AuthId = _platform.Auth.AppKey,
            Secret = secret,
            ProductId = "YOUR_PRODUCT_ID",
            ProductSecret = "YOUR_PRODUCT_SECRET",
            DeviceId = "tower1"
        };

        [Fact]
        public async Task SubscriberGetsTypedMessagesUntilItUnsubscribes()
        {
            var received = new List<TowerCycleRequest>();
            // Completed by the first client's handler so the test can wait for delivery instead of
            // sleeping.
            var first = new TaskCompletionSource<bool>();
            var otherGotBoth = new TaskCompletionSource<bool>();
            // Counted with Interlocked because the handler may run on a broker thread rather than
            // the test thread.
            int otherCount = 0;
            var sent = new TowerCycleRequest { MaxTorque = 12.5m, StartDatetime = new DateTime(2026, 12, 18, 9, 30, 15), DateTime = new DateTime(2026, 12, 18, 9, 35, 0) };

            using IMQTTClient client = _platform.Services.GetRequiredService<IMQTTClientFactory>().CreateClient(Options(_platform.Auth.AppSecret));
            using IMQTTClient other = _platform.Services.GetRequiredService<IMQTTClientFactory>().CreateClient(Options(_platform.Auth.AppSecret));
            await client.SubscribeAsync<TowerCycleRequest>("/test/tower1/cycle", body => { received.Add(body); first.TrySetResult(true); });
            // The second client subscribes to the same topic; it should see both publishes, even
            // after the first client unsubscribes.
            await other.SubscribeAsync<TowerCycleRequest>("/test/tower1/cycle", body => { if (Interlocked.Increment(ref otherCount) == 2) otherGotBoth.TrySetResult(true); });
            Assert.True(await client.PublishAsync("/test/tower1/cycle", sent));
            // Only the first delivery is awaited here; the unsubscribe must come after it, or the
            // single-message assertion below could not tell delivery order apart.
            await first.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // One client's unsubscribe leaves the other's subscription to the same topic.
            await client.UnsubscribeAsync("/test/tower1/cycle");
            // Published from the unsubscribed client itself, so this also checks that a publisher
            // does not need its own subscription.
            Assert.True(await client.PublishAsync("/test/tower1/cycle", sent));
            await otherGotBoth.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // Once the other client has both messages, this pause leaves time for any late
            // delivery to the first client before its list is checked.
            await Task.Delay(500);

            // Exactly one message means the handler stopped after unsubscribe; the field checks
            // show decimal and both DateTime values survive the round trip unchanged.
            TowerCycleRequest got = Assert.Single(received);
            Assert.Equal(12.5m, got.MaxTorque);
            Assert.Equal(sent.StartDatetime, got.StartDatetime);
            Assert.Equal(sent.DateTime, got.DateTime);
        }

        [Fact]
        public void RefusedRegistrationLogsAFailExceptionGivesNoClientAndIsTriedAgainNextTime()
        {
            var log = new LogCapture();
            // A fresh factory with a capturing logger, so the registration errors it logs can be
            // inspected.
            var factory = new MQTTClientFactory(_platform.Services, LoggerFactory.Create(logging => logging.AddProvider(log)));

            // A refused registration returns null rather than throwing; the failure only shows in
            // the log.
            Assert.Null(factory.CreateClient(Options("wrong secret")));
            // The logged FailException carries the HTTP status, here 401 for the wrong secret.
            Assert.Contains(log.Errors, e => e is FailException && e.Message.Contains("401"));

            // An account the platform knows only from now on gets a client on the next call.
            MQTTClientOptions late = Options("late secret");
            late.AuthId = "late";
            // The account is still unknown to the platform, so this call fails the same way.
            Assert.Null(factory.CreateClient(late));
            // Adding the account to the platform's live configuration is enough; the next
            // CreateClient registers again, so the earlier failure was not remembered.
            _platform.Platform.Configuration["Accounts:late"] = "late secret";
            using IMQTTClient client = factory.CreateClient(late);
            Assert.NotNull(client);
        }

        [Fact]
        public async Task SignedMeterPushIsTakenOnlyWithTheRightSecret()
        {
            // Uses the client registered under the factory's provider name, so the push goes
            // through the same retry policy as production calls.
            HttpClient http = _platform.Services.GetRequiredService<IHttpClientFactory>().CreateClient(MQTTClientFactory.ProviderName);
            var baseUri = new Uri(_platform.Auth.EndPoint);
            string keyword = _platform.Platform.Configuration["Keyword"];

            // Both requests differ only in the secret used for the signature; the platform accepts
            // the first and rejects the second.
            var right = new PushRealTimeRequest(baseUri, "pushMeter", "YOUR_AUTH_ID", _platform.Auth.AppSecret, keyword) { Channel = "em1", Value = 12.5m, Time = DateTime.Now };
            var wrong = new PushRealTimeRequest(baseUri, "pushMeter", "YOUR_AUTH_ID", "wrong secret", keyword) { Channel = "em1", Value = 12.5m, Time = DateTime.Now };

            Assert.True((await http.ExecuteAsyc<BaseResponse>(right)).IsSuccessful);
            Assert.False((await http.ExecuteAsyc<BaseResponse>(wrong)).IsSuccessful);
        }

        [Fact]
        public async Task RegisteredHttpClientRetriesOnlyTheListedStatusCodes()
        {
            // Each call returns the next code in this list: 503, then 404, then 401, then 200.
            var handler = new StatusSequence(HttpStatusCode.ServiceUnavailable, HttpStatusCode.NotFound, HttpStatusCode.Unauthorized, HttpStatusCode.OK);
            var services = new ServiceCollection().AddELDEVEL();
            services.AddHttpClient(MQTTClientFactory.ProviderName).ConfigurePrimaryHttpMessageHandler(() => handler);
            using ServiceProvider provider = services.BuildServiceProvider();

            // Only one request is made; any extra calls come from the retry policy.
            HttpResponseMessage response = await provider.GetRequiredService<IHttpClientFactory>().CreateClient(MQTTClientFactory.ProviderName).GetAsync("http://localhost/");

            // The 401 comes back after three calls: 503 and 404 were retried, 401 was not, so 200
            // is never reached.
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Equal(3, handler.Calls);
        }

        /// <summary>
        /// Answers each send with the next scripted status and counts calls; it indexes past the
        /// end if called more often than codes were given.
        /// </summary>
        private sealed class StatusSequence : HttpMessageHandler
        {
            private readonly HttpStatusCode[] _codes;

            public StatusSequence(params HttpStatusCode[] codes) => _codes = codes;

            public int Calls { get; private set; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => Task.FromResult(new HttpResponseMessage(_codes[Calls++]));
        }

        /// <summary>
        /// Acts as both provider and logger, returning itself for every category so one queue
        /// collects exceptions from all loggers.
        /// </summary>
        private sealed class LogCapture : ILoggerProvider, ILogger
        {
            public ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

            public ILogger CreateLogger(string categoryName) => this;

            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Only entries with an exception are kept; plain messages are ignored.
                if (exception != null) Errors.Enqueue(exception);
            }

            public void Dispose()
            {
            }
        }
    }
}
