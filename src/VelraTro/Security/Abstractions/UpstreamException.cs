using System;

namespace VelraTro.Security.Abstractions
{
    /// <summary>
    /// Raised when the upstream platform does not take a pushed message.
    /// </summary>
    public class UpstreamException : Exception
    {
        public UpstreamException(string message) : base(message)
        {
        }
    }
}
