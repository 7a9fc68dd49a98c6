// Stand-in for the Procurios-style JSON class (global JSON, JsonEncode) that the game's HTTP
// helper writes request bodies with. Not src's SimpleJSON.JSON. Writes dictionaries (Hashtable
// and any IDictionary) as objects, lists and arrays as arrays, strings escaped, numbers in the
// invariant culture, bools and null; anything else is written as its text.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Recursively writes the value into one StringBuilder, testing dictionaries before other
/// enumerables so that a Hashtable becomes an object.
/// </summary>
public static class JSON
{
    public static string JsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        Write(sb, json);
        return sb.ToString();
    }

    static void Write(StringBuilder sb, object value)
    {
        switch (value)
        {
            case null: sb.Append("null"); break;
            case string s: WriteString(sb, s); break;
            case bool b: sb.Append(b ? "true" : "false"); break;
            case IDictionary dict:
                sb.Append('{');
                bool firstKey = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!firstKey) sb.Append(',');
                    firstKey = false;
                    WriteString(sb, Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
                break;
            case IEnumerable list:
                sb.Append('[');
                bool firstItem = true;
                foreach (object item in list)
                {
                    if (!firstItem) sb.Append(',');
                    firstItem = false;
                    Write(sb, item);
                }
                sb.Append(']');
                break;
            case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _:
            case long _: case ulong _: case float _: case double _: case decimal _:
                sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
                break;
            // Unknown types become quoted text here, whereas Procurios's encoder fails and
            // JsonEncode returns null.
            default: WriteString(sb, value.ToString()); break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
