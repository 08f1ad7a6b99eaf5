// Stand-in for the JSONObject Unity asset (outside library): real JSON through System.Text.Json,
// only the members the game calls (written from the callers, not from the asset's source).
//
// A JSONObject is one node of a JSON value tree:
//   NULL   - nothing (also what a fresh `new JSONObject()` and unparsable text give)
//   STRING - `str`;  NUMBER - `n` (double);  BOOL - `b`
//   OBJECT - `keys[i]` names `list[i]` (fields keep their order; duplicate names are kept)
//   ARRAY  - `list`
// `list` and `keys` are never null, so callers may loop over `list` of a node that was never filled.
// AddField(name, value) turns a NULL node into an OBJECT; AddField(value) and Add(node) turn it into an ARRAY.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type;
    public double n;
    public bool b;
    public string str;
    public List<JSONObject> list;
    public List<string> keys;

    // Empty node of type NULL.
    public JSONObject()
    {
        type = Type.NULL;
        list = new List<JSONObject>();
        keys = new List<string>();
    }

    // Parses JSON text. Null, empty or invalid text gives a NULL node (no exception).
    public JSONObject(string json)
        : this()
    {
        if (json == null || json.Trim().Length == 0)
            return;

        JsonDocumentOptions options = new JsonDocumentOptions();
        options.AllowTrailingCommas = true;
        options.CommentHandling = JsonCommentHandling.Skip;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                _FromElement(this, doc.RootElement);
            }
        }
        catch (JsonException)
        {
            _Reset(Type.NULL);
        }
        catch (ArgumentException)
        {
            _Reset(Type.NULL); // text that is not valid UTF-16 (a lone surrogate)
        }
    }

    // `if (js)` / `if (!js)`: true when the reference is not null.
    public static implicit operator bool(JSONObject o)
    {
        return !object.ReferenceEquals(o, null);
    }

    // ---- building objects -------------------------------------------------------------

    public void AddField(string name, JSONObject value)
    {
        _MakeObject();
        keys.Add(name);
        list.Add(object.ReferenceEquals(value, null) ? new JSONObject() : value);
    }

    public void AddField(string name, string value)
    {
        AddField(name, _String(value));
    }

    public void AddField(string name, bool value)
    {
        AddField(name, _Bool(value));
    }

    public void AddField(string name, int value)
    {
        AddField(name, _Number(value));
    }

    public void AddField(string name, long value)
    {
        AddField(name, _Number(value));
    }

    public void AddField(string name, float value)
    {
        AddField(name, _Number(_FloatToDouble(value)));
    }

    // ---- building arrays --------------------------------------------------------------

    public void Add(JSONObject value)
    {
        _MakeArray();
        list.Add(object.ReferenceEquals(value, null) ? new JSONObject() : value);
    }

    // One-argument AddField appends an element (the game fills id lists this way).
    public void AddField(string value)
    {
        Add(_String(value));
    }

    public void AddField(bool value)
    {
        Add(_Bool(value));
    }

    public void AddField(int value)
    {
        Add(_Number(value));
    }

    // ---- reading ----------------------------------------------------------------------

    // First field of that name, or null when absent or when this is not an OBJECT.
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT)
            return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.IndexOf(name) >= 0;
    }

    public bool IsNull()
    {
        return type == Type.NULL;
    }

    public bool IsNumber()
    {
        return type == Type.NUMBER;
    }

    public bool IsObject()
    {
        return type == Type.OBJECT;
    }

    // ---- printing ---------------------------------------------------------------------

    // Compact JSON text.
    public string print()
    {
        ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
        JsonWriterOptions options = new JsonWriterOptions();
        options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
        options.Indented = false;
        using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, options))
        {
            _Write(writer, this);
        }
        return Encoding.UTF8.GetString(buffer.WrittenSpan);
    }

    public override string ToString()
    {
        return print();
    }

    // ---- internals --------------------------------------------------------------------

    private void _Reset(Type t)
    {
        type = t;
        n = 0;
        b = false;
        str = null;
        list.Clear();
        keys.Clear();
    }

    private void _MakeObject()
    {
        if (type == Type.OBJECT)
            return;
        if (type == Type.ARRAY)
        {
            // keep the elements, named by their index
            keys.Clear();
            for (int i = 0; i < list.Count; i++)
                keys.Add(i.ToString(CultureInfo.InvariantCulture));
            type = Type.OBJECT;
            return;
        }
        _Reset(Type.OBJECT);
    }

    private void _MakeArray()
    {
        if (type == Type.ARRAY)
            return;
        if (type == Type.OBJECT)
        {
            // keep the values, drop the names
            keys.Clear();
            type = Type.ARRAY;
            return;
        }
        _Reset(Type.ARRAY);
    }

    private static JSONObject _String(string value)
    {
        JSONObject o = new JSONObject();
        if (value != null)
        {
            o.type = Type.STRING;
            o.str = value;
        }
        return o;
    }

    private static JSONObject _Bool(bool value)
    {
        JSONObject o = new JSONObject();
        o.type = Type.BOOL;
        o.b = value;
        return o;
    }

    private static JSONObject _Number(double value)
    {
        JSONObject o = new JSONObject();
        o.type = Type.NUMBER;
        o.n = value;
        return o;
    }

    // 0.1f becomes 0.1 rather than 0.100000001490116.
    private static double _FloatToDouble(float f)
    {
        if (float.IsNaN(f) || float.IsInfinity(f))
            return f;
        return double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
    }

    private static void _FromElement(JSONObject o, JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                o._Reset(Type.OBJECT);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    _FromElement(child, p.Value);
                    o.keys.Add(p.Name);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                o._Reset(Type.ARRAY);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    _FromElement(child, item);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.String:
                o._Reset(Type.STRING);
                o.str = e.GetString();
                break;
            case JsonValueKind.Number:
                o._Reset(Type.NUMBER);
                double d;
                if (!e.TryGetDouble(out d))
                    d = double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
                o.n = d;
                break;
            case JsonValueKind.True:
                o._Reset(Type.BOOL);
                o.b = true;
                break;
            case JsonValueKind.False:
                o._Reset(Type.BOOL);
                o.b = false;
                break;
            default:
                o._Reset(Type.NULL);
                break;
        }
    }

    private static void _Write(Utf8JsonWriter w, JSONObject o)
    {
        if (object.ReferenceEquals(o, null))
        {
            w.WriteNullValue();
            return;
        }
        switch (o.type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < o.list.Count; i++)
                {
                    w.WritePropertyName(i < o.keys.Count && o.keys[i] != null ? o.keys[i] : string.Empty);
                    _Write(w, o.list[i]);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                for (int i = 0; i < o.list.Count; i++)
                    _Write(w, o.list[i]);
                w.WriteEndArray();
                break;
            case Type.STRING:
                if (o.str == null)
                    w.WriteNullValue();
                else
                    w.WriteStringValue(o.str);
                break;
            case Type.NUMBER:
                // JSON has no NaN/Infinity: written as null, like JavaScript's JSON.stringify
                if (double.IsNaN(o.n) || double.IsInfinity(o.n))
                    w.WriteNullValue();
                else
                    w.WriteNumberValue(o.n);
                break;
            case Type.BOOL:
                w.WriteBooleanValue(o.b);
                break;
            default:
                w.WriteNullValue();
                break;
        }
    }
}
