// Stand-in for SimpleJSON's JSONNode: Parse reads JSON text into a tree of nodes (the parsing is
// System.Text.Json's). An object node is read by key, an array node by index (Count gives the
// size of either), and a string, number, true, false or null leaf gives its text in Value, as
// SimpleJSON keeps leaves. Malformed text throws.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Object;
        readonly List<JSONNode> m_Array;

        JSONNode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    m_Object = new Dictionary<string, JSONNode>();
                    foreach (JsonProperty p in e.EnumerateObject()) m_Object[p.Name] = new JSONNode(p.Value);
                    Value = "";
                    break;
                case JsonValueKind.Array:
                    m_Array = e.EnumerateArray().Select(x => new JSONNode(x)).ToList();
                    Value = "";
                    break;
                case JsonValueKind.String: Value = e.GetString(); break;
                default: Value = e.GetRawText(); break;
            }
        }

        /// <summary>A leaf's text; "" for an object or array.</summary>
        public string Value { get; }
        public int Count => m_Object != null ? m_Object.Count : m_Array != null ? m_Array.Count : 0;
        public JSONNode this[string key] => m_Object != null && m_Object.TryGetValue(key, out JSONNode n) ? n : null;
        public JSONNode this[int index] => m_Array != null && index >= 0 && index < m_Array.Count ? m_Array[index] : null;

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement);
        }
    }
}
