namespace VelraTro.Security.Upstream.ELDEVEL
{
    public interface IMQTTClientFactory
    {
        /// <summary>
        /// Registers the device and returns a client on the broker the provider names, or null when
        /// the registration fails.
        /// </summary>
        IMQTTClient CreateClient(MQTTClientOptions options);
    }
}
