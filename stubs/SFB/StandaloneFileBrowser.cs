// Stands in for StandaloneFileBrowser (namespace SFB), the native file dialog. No dialog opens here:
// OpenFilePanel returns StandaloneFileBrowser.OpenPaths if the host set it, else the paths in env SFB_OPEN_PATHS
// (separated by Path.PathSeparator), else an empty array (cancelled). Without multiselect only the first path.
using System;
using System.IO;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public ExtensionFilter(string filterName, params string[] filterExtensions) { }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenPaths;

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string env = Environment.GetEnvironmentVariable("SFB_OPEN_PATHS");
            string[] paths = OpenPaths ?? (string.IsNullOrEmpty(env) ? new string[0] : env.Split(Path.PathSeparator));
            return multiselect ? paths : paths.Take(1).ToArray();
        }
    }
}
