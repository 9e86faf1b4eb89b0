using VelraTro.Security.Model;
using System;

namespace System
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        internal static string GetDeviceId(this String channel)
        {
            return channel.Replace(".", "");
        }

        /// <summary>
        /// The text as a whole number; 0 where it is none.
        /// </summary>
        internal static int ToInt(this String text)
        {
            int.TryParse(text, out int value);
            return value;
        }
    }
}
