// Stands in for the Firebase Realtime Database SDK (namespace Firebase.Database). The database is an
// in-process JSON tree that really stores what SetRawJsonValueAsync writes and answers
// GetValueAsync from it; queries really order (OrderByChild, else by key, as Firebase orders: missing/null,
// false, true, numbers, strings, objects; ties and plain references by key, integer keys first), filter
// (EqualTo on the ordered child) and cut (LimitToFirst) the children.
// The tree is kept in the JSON file named by env FIREBASE_DATABASE_FILE (default: database.json under
// Application.persistentDataPath), read on first use (and again when that name changes), written after each write.
// Tasks come back already completed: the work is done during the call. A ContinueWith on them without a
// scheduler queues its continuation to TaskScheduler.Current: within Engine.Tick / Engine.Run that is the
// engine's main-thread queue, run before the call returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

        public DatabaseReference GetReference(string path) { return RootReference.Child(path); }

        static string loadedFile;
        static JsonObject root;

        static JsonObject Root()
        {
            string file = Environment.GetEnvironmentVariable("FIREBASE_DATABASE_FILE");
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(UnityEngine.Application.persistentDataPath, "database.json");
            if (file != loadedFile)
            {
                loadedFile = file;
                root = (File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject : null) ?? new JsonObject();
            }
            return root;
        }

        internal static JsonNode Read(string[] path)
        {
            JsonNode node = Root();
            foreach (string key in path)
                node = node is JsonObject o ? o[key] : null;
            return node == null ? null : node.DeepClone();
        }

        internal static void Write(string[] path, JsonNode value)
        {
            JsonObject node = Root();
            for (int i = 0; i < path.Length - 1; i++)
            {
                if (!(node[path[i]] is JsonObject next))
                    node[path[i]] = next = new JsonObject();
                node = next;
            }
            node[path[path.Length - 1]] = value;
            string full = Path.GetFullPath(loadedFile);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, root.ToJsonString());
        }
    }

    public class Query
    {
        internal readonly string[] path;
        string orderBy;
        JsonNode equalTo;
        int limitFirst = -1;

        internal Query(string[] path) { this.path = path; }

        Query With(Action<Query> change)
        {
            Query q = new Query(path) { orderBy = orderBy, equalTo = equalTo, limitFirst = limitFirst };
            change(q);
            return q;
        }

        public Query OrderByChild(string path) { return With(q => q.orderBy = path); }
        public Query EqualTo(string value) { return With(q => q.equalTo = JsonValue.Create(value)); }
        public Query EqualTo(double value) { return With(q => q.equalTo = JsonValue.Create(value)); }
        public Query EqualTo(bool value) { return With(q => q.equalTo = JsonValue.Create(value)); }
        public Query LimitToFirst(int limit) { return With(q => q.limitFirst = limit); }

        public Task<DataSnapshot> GetValueAsync()
        {
            JsonNode node = FirebaseDatabase.Read(path);
            if (node is JsonObject obj)
            {
                List<KeyValuePair<string, JsonNode>> children = obj.ToList();
                obj.Clear();
                children.Sort((a, b) =>
                {
                    int c = CompareValues(Ordered(a.Value), Ordered(b.Value));
                    return c != 0 ? c : CompareKeys(a.Key, b.Key);
                });
                IEnumerable<KeyValuePair<string, JsonNode>> kept = children;
                if (equalTo != null) kept = kept.Where(c => CompareValues(equalTo, Ordered(c.Value)) == 0);
                if (limitFirst >= 0) kept = kept.Take(limitFirst);
                node = new JsonObject(kept);
            }
            return Task.FromResult(new DataSnapshot(path.Length > 0 ? path[path.Length - 1] : null, node));
        }

        JsonNode Ordered(JsonNode child)
        {
            return orderBy != null && child is JsonObject o ? o[orderBy] : null;
        }

        static int Rank(JsonNode n)
        {
            switch (n == null ? JsonValueKind.Null : n.GetValueKind())
            {
                case JsonValueKind.Null: return 0;
                case JsonValueKind.False: return 1;
                case JsonValueKind.True: return 2;
                case JsonValueKind.Number: return 3;
                case JsonValueKind.String: return 4;
                default: return 5;
            }
        }

        static int CompareValues(JsonNode a, JsonNode b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (ra == 3) return a.GetValue<double>().CompareTo(b.GetValue<double>());
            if (ra == 4) return string.CompareOrdinal(a.GetValue<string>(), b.GetValue<string>());
            return 0;
        }

        static int CompareKeys(string a, string b)
        {
            bool ia = int.TryParse(a, out int na), ib = int.TryParse(b, out int nb);
            if (ia && ib) return na.CompareTo(nb);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(path.Concat(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            FirebaseDatabase.Write(path, JsonNode.Parse(jsonValue));
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        readonly JsonNode node;

        internal DataSnapshot(string key, JsonNode node)
        {
            Key = key;
            this.node = node;
        }

        public string Key { get; }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                return node is JsonObject o
                    ? o.Select(c => new DataSnapshot(c.Key, c.Value)).ToList()
                    : new List<DataSnapshot>();
            }
        }

        /// <summary>The node as JSON text; null when nothing is stored there.</summary>
        public string GetRawJsonValue() { return node == null ? null : node.ToJsonString(); }
    }
}
