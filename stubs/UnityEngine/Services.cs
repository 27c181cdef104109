// Stand-in for the Unity engine (UnityEngine): a plain replacement written from what the game calls, so the game's code runs without Unity.
// This file: Resources (placeholder files), PlayerPrefs (a file), JsonUtility, WWW.EscapeURL and UnityWebRequest (real HTTP).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        static IEnumerable<string> Files(string dir) =>
            Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();

        static string Find(string path)
        {
            var root = EngineLoop.ResourcesRoot;
            if (root == null) return null;
            string n = Path.GetFileName(path);
            return Files(Path.Combine(root, Path.GetDirectoryName(path) ?? "")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == n);
        }

        static Object Make(Type t, string file)
        {
            if (loaded.TryGetValue((t, file), out var o)) return o;
            string n = Path.GetFileNameWithoutExtension(file);
            if (t == typeof(AudioClip)) o = new AudioClip(n, WavLength(file));
            else if (t == typeof(Sprite)) o = Sprite.Create(n);
            else return null;
            return loaded[(t, file)] = o;
        }

        // A .wav file's length comes from its header; any other placeholder lasts half a second.
        static float WavLength(string file)
        {
            try
            {
                if (!file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)) return 0.5f;
                var b = File.ReadAllBytes(file);
                int byteRate = 0;
                for (int p = 12; p + 8 <= b.Length;)
                {
                    string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
                    int size = BitConverter.ToInt32(b, p + 4);
                    if (id == "fmt ") byteRate = BitConverter.ToInt32(b, p + 16);
                    if (id == "data" && byteRate > 0) return (float)size / byteRate;
                    p += 8 + size + (size & 1);
                }
            }
            catch (IOException) { }
            return 0.5f;
        }

        public static T Load<T>(string path) where T : Object
        {
            var f = Find(path);
            return f == null ? null : Make(typeof(T), f) as T;
        }

        // A sprite sheet is a folder holding one placeholder file per sprite.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var root = EngineLoop.ResourcesRoot;
            if (root == null) return new T[0];
            var dir = Path.Combine(root, path);
            if (Directory.Exists(dir)) return Files(dir).Select(f => Make(typeof(T), f) as T).Where(x => x != null).ToArray();
            var one = Load<T>(path);
            return one == null ? new T[0] : new[] { one };
        }

        /// <summary>
        /// Nothing is unloaded here; the returned operation is only a placeholder, while Unity
        /// frees the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(EngineLoop.DataDir, "playerprefs.txt");

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) data[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return data;
            }
        }

        internal static void Forget() => data = null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value)
        {
            Data[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(EngineLoop.DataDir);
            // The whole file is rewritten on every SetInt, whereas Unity keeps changes in memory
            // and writes them to disk on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(FilePath, data.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal override bool Done => webRequest.isDone;
    }

    // A real HTTP GET made with HttpClient; a host listed in hostMap is sent to the mapped base instead.
    public class UnityWebRequest : IDisposable
    {
        public static Dictionary<string, string> hostMap = new Dictionary<string, string>();
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static int inFlight;

        volatile bool done;
        public string url { get; set; }
        public int timeout { get; set; }
        public bool isDone => done;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Interlocked.Increment(ref inFlight);
            _ = Run();
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        // Blocks the host until every request sent so far has finished (for runs that must not depend on timing).
        public static bool WaitPending(int timeoutMs = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (Volatile.Read(ref inFlight) > 0) { if (sw.ElapsedMilliseconds > timeoutMs) return false; Thread.Sleep(1); }
            return true;
        }

        static string Route(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            foreach (var kv in hostMap)
                if (string.Equals(kv.Key, u.Host, StringComparison.OrdinalIgnoreCase)) return kv.Value.TrimEnd('/') + u.PathAndQuery;
            return url;
        }

        async Task Run()
        {
            try
            {
                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                using var resp = await client.GetAsync(Route(url), cts.Token).ConfigureAwait(false);
                downloadHandler.text = await resp.Content.ReadAsStringAsync(cts.Token).ConfigureAwait(false);
                responseCode = (long)resp.StatusCode;
                if (responseCode >= 400) { isHttpError = true; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
            }
            catch (OperationCanceledException) { isNetworkError = true; error = "timeout"; }
            catch (Exception e) { isNetworkError = true; error = (e.InnerException ?? e).Message; }
            finally { done = true; Interlocked.Decrement(ref inFlight); }
        }

        /// <summary>
        /// Disposing does nothing in this stub; in Unity it releases the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}
