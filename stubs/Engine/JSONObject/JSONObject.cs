// Stand-in for the third-party "JSONObject" asset's class, a plain stand-in: a string value or an
// array of values, built piece by piece (JSONObject.arr, Add). Only the members the asset-bundle
// download and its manifest list use.
using System.Collections.Generic;

public class JSONObject
{
    /// <summary>The values of an array; null for a single value.</summary>
    public List<JSONObject> list;
    public string str;

    /// <summary>A new empty array.</summary>
    public static JSONObject arr => new JSONObject { list = new List<JSONObject>() };

    /// <summary>Number of values of an array; -1 for a single value.</summary>
    public int Count => list == null ? -1 : list.Count;

    public JSONObject this[int index] => list != null && index >= 0 && index < list.Count ? list[index] : null;

    /// <summary>Appends a string value to the array.</summary>
    public void Add(string val)
    {
        if (list == null) list = new List<JSONObject>();
        list.Add(new JSONObject { str = val });
    }
}
