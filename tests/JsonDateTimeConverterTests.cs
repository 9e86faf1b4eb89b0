/*
 * Checks JsonDateTimeConverter both ways. On reading, 1766050215, as a number or as text, gives
 * Unix seconds and 1766050215123 gives milliseconds, both in local time. Date text parses with a
 * space or a T between date and time, and empty text gives SqlDateTime's minimum. On writing, the
 * value becomes "yyyy-MM-dd HH:mm:ss" text, and earlier dates become that minimum.
 */
using System;
using System.Data.SqlTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xunit;

namespace VelraTro.Security.Upstream.ELDEVEL.Tests
{
    public class JsonDateTimeConverterTests
    {
        private static readonly JsonDateTimeConverter Converter = new JsonDateTimeConverter();

        private static DateTime Read(string json) => JsonConvert.DeserializeObject<DateTime>(json, Converter);

        [Fact]
        public void ReadsUnixSecondsMillisecondsNumericTextDateTextAndEmptyText()
        {
            // The expected local time; the seconds forms give the same moment without its .123.
            DateTime local = DateTimeOffset.FromUnixTimeMilliseconds(1766050215123).LocalDateTime;

            Assert.Equal(local.AddMilliseconds(-123), Read("1766050215"));
            Assert.Equal(local, Read("1766050215123"));
            Assert.Equal(local.AddMilliseconds(-123), Read("\"1766050215\""));
            Assert.Equal(new DateTime(2026, 12, 18, 9, 30, 15), Read("\"2026-12-18 09:30:15\""));
            Assert.Equal(new DateTime(2026, 12, 18, 9, 30, 15), Read("\"2026-12-18T09:30:15\""));
            Assert.Equal(SqlDateTime.MinValue.Value, Read("\"\""));
        }

        [Fact]
        public void WritesTheDateTextAndClampsEarlyDatesToTheSqlMinimum()
        {
            Assert.Equal("\"2026-12-18 09:30:15\"", JsonConvert.SerializeObject(new DateTime(2026, 12, 18, 9, 30, 15), Converter));
            // DateTime.MinValue comes before SqlDateTime.MinValue, 1753-01-01, so it is written as
            // that.
            Assert.Equal("\"1753-01-01 00:00:00\"", JsonConvert.SerializeObject(DateTime.MinValue, Converter));
        }
    }
}
