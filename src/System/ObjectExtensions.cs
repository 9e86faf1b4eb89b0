using System.Collections;
using VelraTro.Model;
using Newtonsoft.Json;

namespace System
{
    internal static class ObjectExtensions
    {
        /// <summary>
        /// Whether the value holds anything: not null, a string not empty or white space, a
        /// collection with an item.
        /// </summary>
        internal static bool HasVal(this object value)
        {
            if (value is string text)
            {
                return !string.IsNullOrWhiteSpace(text);
            }

            if (value is IEnumerable items)
            {
                return items.GetEnumerator().MoveNext();
            }

            return value != null;
        }

        /// <summary>
        /// The value as JSON, or as XML with the type's name as its root element.
        /// </summary>
        internal static string ToString(this object value, SerializerFormat format)
        {
            string json = JsonConvert.SerializeObject(value);
            if (format == SerializerFormat.Xml)
            {
                return JsonConvert.DeserializeXNode(json, value.GetType().Name).ToString();
            }

            return json;
        }
    }
}
