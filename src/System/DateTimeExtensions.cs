namespace System
{
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        internal static long ToTicks(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
        }
    }
}
