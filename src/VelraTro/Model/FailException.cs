using System;

namespace VelraTro.Model
{
    /// <summary>
    /// Raised when a platform answers a request with a refusal.
    /// </summary>
    public class FailException : Exception
    {
        public FailException(string message) : base(message)
        {
        }
    }
}
