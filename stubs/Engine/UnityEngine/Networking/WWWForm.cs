// Stand-in for the Unity engine: WWWForm, the fields of a form POST. Like Unity, a form holding only
// text fields is sent as application/x-www-form-urlencoded (UTF-8).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) =>
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        internal string ContentType => "application/x-www-form-urlencoded";

        internal byte[] Encode() => Encoding.UTF8.GetBytes(string.Join("&",
            m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}
