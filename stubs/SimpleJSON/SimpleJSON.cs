// Stands in for SimpleJSON (namespace SimpleJSON), the JSON node library. Parse reads text with System.Text.Json
// into JSONObject / JSONArray / JSONString / JSONNumber / JSONBool / JSONNull nodes (empty text gives null);
// ToString() writes JSON. A missing key or index gives a JSONNull, which reads as "" / 0 / false and converts to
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
        public virtual JSONNode this[int index] { get { return new JSONNull(); } set { } }
        public virtual string Value { get { return string.Empty; } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Children { get { return Enumerable.Empty<JSONNode>(); } }

        public virtual double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
        }
        public int AsInt { get { return (int)AsDouble; } }
        public virtual bool AsBool
        {
            get { bool b; return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value); }
        }

        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }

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
            set { dict[key] = value ?? new JSONNull(); }
        }
        public override int Count { get { return dict.Count; } }
        public override IEnumerable<JSONNode> Children { get { return dict.Values; } }

        public override string ToString()
        {
            return "{" + string.Join(",", dict.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONNull(); }
            set { list[index] = value; }
        }
        public override int Count { get { return list.Count; } }
        public override IEnumerable<JSONNode> Children { get { return list; } }

        public void Add(JSONNode item) { list.Add(item); }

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
        public override double AsDouble { get { return value; } }
        public override string ToString() { return Value; }
    }

    public class JSONBool : JSONNode
    {
        readonly bool value;
        public JSONBool(bool value) { this.value = value; }
        public override string Value { get { return value ? "true" : "false"; } }
        public override bool AsBool { get { return value; } }
        public override string ToString() { return Value; }
    }

    public class JSONNull : JSONNode
    {
        public override bool AsBool { get { return false; } }
        public override string ToString() { return "null"; }
    }
}
