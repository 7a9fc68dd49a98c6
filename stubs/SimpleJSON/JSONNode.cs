// Stand-in for SimpleJSON's JSONNode: Parse reads JSON text into a tree of nodes. An object node
// is read by key, an array node by index (Count gives the size of either), and a string, number,
// true, false or null leaf gives its text in Value, as SimpleJSON keeps leaves. Malformed text
// throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Object;
        readonly List<JSONNode> m_Array;

        JSONNode(Dictionary<string, JSONNode> obj, List<JSONNode> array, string value)
        {
            m_Object = obj;
            m_Array = array;
            Value = value;
        }

        /// <summary>A leaf's text; "" for an object or array.</summary>
        public string Value { get; }
        public int Count => m_Object != null ? m_Object.Count : m_Array != null ? m_Array.Count : 0;
        public JSONNode this[string key] => m_Object != null && m_Object.TryGetValue(key, out JSONNode n) ? n : null;
        public JSONNode this[int index] => m_Array != null && index >= 0 && index < m_Array.Count ? m_Array[index] : null;

        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ReadValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (i != aJSON.Length) throw Fail(i);
            return node;
        }

        static JSONNode ReadValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw Fail(i);
            char c = s[i];
            if (c == '{')
            {
                Dictionary<string, JSONNode> obj = new Dictionary<string, JSONNode>();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return new JSONNode(obj, null, ""); }
                while (true)
                {
                    SkipSpace(s, ref i);
                    if (i >= s.Length || s[i] != '"') throw Fail(i);
                    string key = ReadString(s, ref i);
                    SkipSpace(s, ref i);
                    Expect(s, ref i, ':');
                    obj[key] = ReadValue(s, ref i);
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return new JSONNode(obj, null, "");
                }
            }
            if (c == '[')
            {
                List<JSONNode> array = new List<JSONNode>();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return new JSONNode(null, array, ""); }
                while (true)
                {
                    array.Add(ReadValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return new JSONNode(null, array, "");
                }
            }
            if (c == '"') return new JSONNode(null, null, ReadString(s, ref i));
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string word = s.Substring(start, i - start);
            if (word == "true" || word == "false" || word == "null"
                || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return new JSONNode(null, null, word);
            throw Fail(start);
        }

        static string ReadString(string s, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) break;
                char e = s[i++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (i + 4 > s.Length) throw Fail(i);
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            Expect(s, ref i, '"');
            return sb.ToString();
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw Fail(i);
            i++;
        }

        static Exception Fail(int at) => new FormatException("JSON Parse: unexpected text at " + at);
    }
}
