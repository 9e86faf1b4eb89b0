/*
 * Reads dates from JSON tokens of several shapes and writes them back as plain text. Reading
 * accepts native date tokens, Unix times given as integers or digit strings, and free-form date
 * strings, and turns them into local time. Most input it can't use becomes a fixed minimum instead
 * of an error. Writing clamps the value to SqlDateTime.MinValue and emits it to the second with no
 * zone, so fractions and offsets are lost on a round trip.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;

namespace Newtonsoft.Json.Converters
{
    /// <seealso cref="Newtonsoft.Json.Converters.DateTimeConverterBase" />
    internal class JsonDateTimeConverter : DateTimeConverterBase
    {
        // 正则
        private const string REGEX_NUMBERIC = @"^[+-]?[0-9]+$";

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType == JsonToken.Date)
            {
                DateTime date = (DateTime)reader.Value;
                // An Unspecified kind is relabelled Local without shifting the clock; Utc values
                // are converted to local time.
                return date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Local) : date.ToLocalTime();
            }

            if (reader.TokenType == JsonToken.Integer)
            {
                // Unboxed as long; ToDateTime decides whether the number is seconds or
                // milliseconds.
                long ticks = reader.Value != null ? (long)reader.Value : 0;
                return ToDateTime(ticks);
            }

            if (reader.TokenType == JsonToken.String)
            {
                string val = reader.Value.ToString();
                if (string.IsNullOrWhiteSpace(val))
                {
                    // Blank or whitespace strings map to SqlDateTime.MinValue rather than null.
                    return SqlDateTime.MinValue.Value;
                }

                if (this.IsNumeric(val))
                {
                    // Convert.ToInt64 throws on digit strings beyond the long range, so such input
                    // fails the read.
                    long ticks = Convert.ToInt64(val);
                    return ToDateTime(ticks);
                }
                else
                {
                    DateTime dt = SqlDateTime.MinValue.Value;
                    // AssumeLocal treats a string without zone information as local time. When
                    // parsing fails, TryParse sets dt to default(DateTime), so the result is
                    // DateTime.MinValue, not the initial SqlDateTime.MinValue.
                    if (DateTime.TryParse(val, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat, System.Globalization.DateTimeStyles.AssumeLocal, out dt))
                        return dt.ToLocalTime();
                    else
                        return dt;
                }
            }

            return SqlDateTime.MinValue.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string text = string.Empty;
            if (value is DateTime)
            {
                DateTime dateTime_Value = (DateTime)value;
                // Values earlier than SqlDateTime.MinValue, such as default(DateTime), are raised
                // to it before formatting.
                if (dateTime_Value < SqlDateTime.MinValue.Value) dateTime_Value = SqlDateTime.MinValue.Value;
                text = dateTime_Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (value is DateTimeOffset)
            {
                DateTimeOffset dateTimeOffset_Value = (DateTimeOffset)value;
                if (dateTimeOffset_Value.DateTime < SqlDateTime.MinValue.Value) dateTimeOffset_Value = SqlDateTime.MinValue.Value;
                // Only the clock time at the value's own offset is written; the offset itself is
                // dropped.
                text = dateTimeOffset_Value.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
                throw new Exception("时间格式错误.2");

            writer.WriteValue(text);
        }

        #region 反序列化时间

        private bool IsNumeric(string text)
        {
            Regex reg = new Regex(REGEX_NUMBERIC);
            return reg.IsMatch(text);
        }

        private DateTime ToDateTime(long ticks)
        {
            // The digit count picks the unit: 1600000000 has 10 characters and is read as seconds,
            // while 1600000000000 has 13 and is read as milliseconds. A minus sign counts toward
            // the length, and values outside the range these methods accept throw.
            DateTimeOffset dto = ticks.ToString().Length <= 10 ? DateTimeOffset.FromUnixTimeSeconds(ticks) : DateTimeOffset.FromUnixTimeMilliseconds(ticks);
            // Converted with the machine's local zone. DateTimeOffset.DateTime has Kind
            // Unspecified, so the returned clock time carries no Local marker.
            return dto.ToLocalTime().DateTime;
        }

        #endregion 反序列化时间
    }
}
