// Stands in for SimpleJSON (namespace SimpleJSON), the JSON node library. Parse reads text with System.Text.Json
// into JSONObject / JSONArray / JSONString / JSONNumber / JSONBool / JSONNull nodes (empty text gives null);
// ToString() writes JSON. A missing key gives a JSONNull, which reads as "" / 0 / false and converts to
// a null string. Only the members the game calls.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONNull(); } set { } }
        public virtual string Value { get { return string.Empty; } }

        public int AsInt
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0; }
        }
        public bool AsBool
        {
            get { bool b; return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value); }
        }

        public override string ToString() { return Value; }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            using (JsonDocument document = JsonDocument.Parse(aJSON))
                return From(document.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject o = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return new JSONNull();
            }
        }

        public static implicit operator JSONNode(string s) { return new JSONString(s); }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator string(JSONNode d) { return d == null || d is JSONNull ? null : d.Value; }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONNull(); }
            set { dict[key] = value; }
        }

        public override string ToString()
        {
            return "{" + string.Join(",", dict.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException in this stub, whereas
        /// SimpleJSON's JSONArray returns a placeholder node for it.
        /// </summary>
        public JSONNode this[int index] { get { return list[index]; } }
        public int Count { get { return list.Count; } }

        public void Add(JSONNode item) { list.Add(item); }

        public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }

        public override string ToString() { return "[" + string.Join(",", list) + "]"; }
    }

    public class JSONString : JSONNode
    {
        readonly string value;
        public JSONString(string value) { this.value = value; }
        public override string Value { get { return value; } }
        public override string ToString() { return JsonSerializer.Serialize(value); }
    }

    public class JSONNumber : JSONNode
    {
        readonly double value;
        public JSONNumber(double value) { this.value = value; }
        public override string Value { get { return value.ToString("R", CultureInfo.InvariantCulture); } }
    }

    public class JSONBool : JSONNode
    {
        readonly bool value;
        public JSONBool(bool value) { this.value = value; }
        public override string Value { get { return value ? "true" : "false"; } }
    }

    public class JSONNull : JSONNode
    {
        public override string ToString() { return "null"; }
    }
}
