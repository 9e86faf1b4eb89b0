namespace VelraTro.CAP
{
    /// <summary>
    /// The platform's event bus. The host hands it to the services, which only pass it on.
    /// </summary>
    public interface ICapPublisher
    {
    }
}
