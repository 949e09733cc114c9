// Stands in for Firebase Remote Config (namespace Firebase.RemoteConfig). Keeps the defaults the game sets.
// FetchAsync reads the published values from the JSON file named by env FIREBASE_REMOTE_CONFIG_FILE (an object of
// key -> value; a value that is not a string is kept as its JSON text): Info.LastFetchStatus = Success, a completed
// task. With no such file the fetch fails: LastFetchStatus = Failure, LastFetchFailureReason = Error, a faulted
// task. The cache age is not applied: each fetch reads the file. ActivateFetched makes the fetched values
// override the defaults in GetValue. Continuations: see Firebase.Database. Reset() (host, between
// tests) forgets defaults, fetched and activated values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public class ConfigValue
    {
        internal ConfigValue(string value) { StringValue = value; }

        public string StringValue { get; }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();
        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        public static void Reset()
        {
            defaults = new Dictionary<string, string>();
            fetched = null;
            active = new Dictionary<string, string>();
            Settings = new ConfigSettings();
            Info = new ConfigInfo();
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            FirebaseRemoteConfig.defaults = defaults.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string file = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Info = new ConfigInfo { FetchTime = Info.FetchTime, LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error };
                return Task.FromException(new Exception("Remote config fetch failed: no published values here"));
            }

            fetched = JsonNode.Parse(File.ReadAllText(file)).AsObject().ToDictionary(p => p.Key,
                p => p.Value == null ? "" : p.Value.GetValueKind() == JsonValueKind.String ? p.Value.GetValue<string>() : p.Value.ToJsonString());
            Info = new ConfigInfo { FetchTime = DateTime.Now, LastFetchStatus = LastFetchStatus.Success };
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            fetched = null;
            return true;
        }

        /// <summary>The activated value, else the default, else "".</summary>
        public static ConfigValue GetValue(string key)
        {
            string value;
            if (!active.TryGetValue(key, out value) && !defaults.TryGetValue(key, out value))
                value = "";
            return new ConfigValue(value);
        }
    }
}
