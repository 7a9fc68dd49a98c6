/*
 * Turns a server reply string into a ResponseData. The string constructor passes it through Parse,
 * which has LitJson read it and ToPlain convert it to Hashtable, ArrayList and plain values, and
 * then the Hashtable constructor reads code, msg and data. A reply that fails to parse gets a
 * table holding only PARSE_ERROR, so msg is null and data is empty.
 */
using System.Collections;
using LitJson;

namespace BrareRa
{
    public delegate void ResponseCallback(ResponseData data);

    /// <summary>
    /// A server reply: {"code": int, "msg": string, "data": {...}}. In data, whole numbers are int
    /// (long past int's range), other numbers double, objects Hashtable, arrays ArrayList.
    /// </summary>
    public class ResponseData
    {
        public int code { get; set; }
        public string msg;
        public Hashtable data;

        public ResponseData(Hashtable table)
        {
            // A missing code reads as 0. Convert.ToInt32 also accepts a double, so "code": 2.0
            // gives 2.
            code = table.ContainsKey("code") ? System.Convert.ToInt32(table["code"]) : 0;
            msg = table["msg"] as string;
            // A missing data, or one that is not an object, becomes an empty Hashtable, so callers
            // can index it without a null check.
            data = table["data"] as Hashtable ?? new Hashtable();
        }

        /// <summary>
        /// A reply that is not a JSON object reads as PARSE_ERROR.
        /// </summary>
        public ResponseData(string json) : this(Parse(json))
        {
        }

        private static Hashtable Parse(string json)
        {
            try
            {
                Hashtable table = ToPlain(JsonMapper.ToObject(json)) as Hashtable;
                // Valid JSON that is an array or a bare value is not a Hashtable, so it falls
                // through to PARSE_ERROR.
                if (table != null)
                    return table;
            }
            catch (JsonException)
            {
            }
            return new Hashtable { { "code", StatusCode.PARSE_ERROR } };
        }

        private static object ToPlain(JsonData json)
        {
            if (json == null)
                return null;
            if (json.IsObject)
            {
                Hashtable table = new Hashtable();
                foreach (string key in json.Keys)
                    table[key] = ToPlain(json[key]);
                return table;
            }
            if (json.IsArray)
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < json.Count; i++)
                    list.Add(ToPlain(json[i]));
                return list;
            }
            if (json.IsString) return (string)json;
            if (json.IsBoolean) return (bool)json;
            if (json.IsInt) return (int)json;
            if (json.IsLong) return (long)json;
            if (json.IsDouble) return (double)json;
            return null;
        }
    }
}
