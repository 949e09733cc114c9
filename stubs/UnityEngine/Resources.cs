// Stand-in for UnityEngine.Resources (Unity engine): assets the host registers under a Resources path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: makes obj loadable under path (e.g. "Rewards/100 Coins").
        public static void Register(string path, Object obj) => assets[path] = obj;

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var o) ? o as T : null;
    }
}
