// Stand-in for MiniJSON (outside library, namespace MiniJSON): real JSON through System.Text.Json,
// only the members the game calls (Json.Serialize, Json.Deserialize).
//
// Deserialize gives: object -> Dictionary<string, object>, array -> List<object>, integer -> long,
// other number -> double, string -> string, true/false -> bool, null -> null.
// Null, empty or invalid text gives null (no exception).
// Serialize takes: IDictionary (keys by ToString()) -> object, other IEnumerable (lists, arrays) -> array,
// string/char -> string, bool, integer and floating types and enums -> number, null -> null,
// anything else -> its ToString() as a string.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null || json.Trim().Length == 0)
                return null;

            JsonDocumentOptions options = new JsonDocumentOptions();
            options.AllowTrailingCommas = true;
            options.CommentHandling = JsonCommentHandling.Skip;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, options))
                {
                    return _FromElement(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null; // text that is not valid UTF-16 (a lone surrogate)
            }
        }

        public static string Serialize(object obj)
        {
            ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
            JsonWriterOptions options = new JsonWriterOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            options.Indented = false;
            using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, options))
            {
                _Write(writer, obj);
            }
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        private static object _FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    {
                        Dictionary<string, object> map = new Dictionary<string, object>();
                        foreach (JsonProperty p in e.EnumerateObject())
                            map[p.Name] = _FromElement(p.Value); // a repeated name: the last one wins
                        return map;
                    }
                case JsonValueKind.Array:
                    {
                        List<object> items = new List<object>();
                        foreach (JsonElement item in e.EnumerateArray())
                            items.Add(_FromElement(item));
                        return items;
                    }
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    {
                        string raw = e.GetRawText();
                        long l;
                        if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                            return l;
                        double d;
                        if (!e.TryGetDouble(out d))
                            d = double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                        return d;
                    }
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void _Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
            {
                w.WriteNullValue();
                return;
            }

            string s = value as string;
            if (s != null)
            {
                w.WriteStringValue(s);
                return;
            }
            if (value is char)
            {
                w.WriteStringValue(value.ToString());
                return;
            }
            if (value is bool)
            {
                w.WriteBooleanValue((bool)value);
                return;
            }
            // An enum is written as its underlying number here; MiniJSON has no enum case and
            // writes the enum's name as a string.
            if (value is Enum)
            {
                _WriteInteger(w, Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture));
                return;
            }
            if (value is sbyte || value is byte || value is short || value is ushort
                || value is int || value is uint || value is long || value is ulong)
            {
                _WriteInteger(w, value);
                return;
            }
            if (value is float)
            {
                float f = (float)value;
                // NaN and infinities become null here; MiniJSON writes the float's own text (such
                // as NaN), which is not valid JSON.
                if (float.IsNaN(f) || float.IsInfinity(f))
                    w.WriteNullValue(); // JSON has no NaN/Infinity
                else
                    w.WriteNumberValue(f);
                return;
            }
            if (value is double)
            {
                double d = (double)value;
                if (double.IsNaN(d) || double.IsInfinity(d))
                    w.WriteNullValue();
                else
                    w.WriteNumberValue(d);
                return;
            }
            if (value is decimal)
            {
                w.WriteNumberValue((decimal)value);
                return;
            }

            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dict)
                {
                    w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    _Write(w, entry.Value);
                }
                w.WriteEndObject();
                return;
            }

            // Any IEnumerable becomes an array here, a HashSet for example; MiniJSON makes arrays
            // only from IList and writes other sequences as their ToString() text.
            IEnumerable seq = value as IEnumerable;
            if (seq != null)
            {
                w.WriteStartArray();
                foreach (object item in seq)
                    _Write(w, item);
                w.WriteEndArray();
                return;
            }

            w.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static void _WriteInteger(Utf8JsonWriter w, object value)
        {
            if (value is ulong)
                w.WriteNumberValue((ulong)value);
            else
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
    }
}
