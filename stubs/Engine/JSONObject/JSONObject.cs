// Stand-in for the third-party "JSONObject" asset's class, a plain stand-in: a JSON value (null,
// string, number, bool, array or object; an object keeps its keys beside its values), built from
// JSON text (parsed with System.Text.Json) or piece by piece (JSONObject.arr, Add). Only the
// members the asset-bundle download and its manifest list use.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    /// <summary>The values of an array or object.</summary>
    public List<JSONObject> list;
    /// <summary>The keys of an object, one per value in list.</summary>
    public List<string> keys;
    public string str;
    public double n;
    public bool b;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>Parses JSON text; text that is not JSON gives a NULL object.</summary>
    public JSONObject(string json)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(this, doc.RootElement);
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    /// <summary>A new empty array.</summary>
    public static JSONObject arr => new JSONObject(Type.ARRAY);

    public static JSONObject CreateStringObject(string val) => new JSONObject { type = Type.STRING, str = val };

    /// <summary>Number of values of an array or object; -1 for any other value.</summary>
    public int Count => list == null ? -1 : list.Count;

    public JSONObject this[int index] => list != null && index >= 0 && index < list.Count ? list[index] : null;

    public JSONObject this[string key]
    {
        get
        {
            if (type != Type.OBJECT) return null;
            int i = keys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }

    /// <summary>Appends a string value to the array (any other value becomes an array first).</summary>
    public void Add(string val) { Add(CreateStringObject(val)); }

    public void Add(JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            keys = null;
        }
        list.Add(obj);
    }

    static void Fill(JSONObject o, JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.String: o.type = Type.STRING; o.str = e.GetString(); break;
            case JsonValueKind.Number: o.type = Type.NUMBER; o.n = e.GetDouble(); break;
            case JsonValueKind.True: o.type = Type.BOOL; o.b = true; break;
            case JsonValueKind.False: o.type = Type.BOOL; o.b = false; break;
            case JsonValueKind.Array:
                o.type = Type.ARRAY;
                o.list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    var child = new JSONObject();
                    Fill(child, item);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.Object:
                o.type = Type.OBJECT;
                o.list = new List<JSONObject>();
                o.keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    var child = new JSONObject();
                    Fill(child, p.Value);
                    o.keys.Add(p.Name);
                    o.list.Add(child);
                }
                break;
            default: o.type = Type.NULL; break;
        }
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: sb.Append(JsonSerializer.Serialize(str)); break;
            case Type.NUMBER: sb.Append(n.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Write(sb); }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(JsonSerializer.Serialize(keys[i])).Append(':');
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }
}
