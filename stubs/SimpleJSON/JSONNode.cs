// Stand-in for SimpleJSON's JSONNode: Parse reads JSON text into a node (the parsing is
// System.Text.Json's); a string, number, true, false or null leaf gives its text in Value, as
// SimpleJSON keeps leaves. Malformed text throws.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        JSONNode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                case JsonValueKind.Array:
                    Value = "";
                    break;
                case JsonValueKind.String: Value = e.GetString(); break;
                default: Value = e.GetRawText(); break;
            }
        }

        /// <summary>A leaf's text; "" for an object or array.</summary>
        public string Value { get; }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement);
        }
    }
}
