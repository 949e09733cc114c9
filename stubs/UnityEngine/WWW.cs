// Stand-in for UnityEngine.WWW (Unity engine): file:// URLs read from disk, http(s) fetched with HttpClient; yield it in a coroutine.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<string> task;

        public WWW(string url)
        {
            var uri = new Uri(url);
            task = uri.IsFile ? ReadFile(uri.LocalPath) : http.GetStringAsync(uri);
        }

        static Task<string> ReadFile(string path)
        {
            try { return Task.FromResult(File.ReadAllText(path)); }
            catch (Exception e) { return Task.FromException<string>(e); }
        }

        internal bool isDone => task.IsCompleted;
        public string text => task.IsCompletedSuccessfully ? task.Result : "";

        public void Dispose() { }
    }
}
