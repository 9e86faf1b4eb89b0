/*
 * Stand-in for the platform's event bus, which the host hands to the services; they call none of
 * its members. The example compiles this file.
 */
using VelraTro.CAP;

namespace Example
{
    public class CapPublisher : ICapPublisher
    {
    }
}
