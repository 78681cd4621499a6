// Stands in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient (file:// reads the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task task;
        byte[] body = new byte[0];
        string err;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Fetch(url, postData, headers);
            lock (pending) pending.Add(task);
        }

        async Task Fetch(string address, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    var path = Uri.UnescapeDataString(address.Substring(7));
                    body = await Task.Run(() => File.ReadAllBytes(path));
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (postData != null && (requestHeaders == null || !requestHeaders.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))))
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                if (requestHeaders != null)
                    foreach (var h in requestHeaders)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (var res = await client.SendAsync(req).ConfigureAwait(false))
                {
                    body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var hs = new Dictionary<string, string>();
                    hs["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
                    foreach (var h in res.Headers.Concat(res.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headers = hs;
                    if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message; }
        }

        // the frame loop lets requests in flight finish first, as a fast network would
        internal static void AwaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(90));
        }
        void Wait() { if (!task.IsCompleted) task.Wait(); }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0.5f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { Wait(); return body; } }
        public string text { get { Wait(); return Encoding.UTF8.GetString(body); } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }
        public Texture2D texture { get { Wait(); return (Texture2D)Engine.NewAsset(typeof(Texture2D)); } }
        public AssetBundle assetBundle { get { Wait(); return err == null ? AssetBundle.LoadFromMemory(body) : null; } }
        public void Dispose() { }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            var sb = new StringBuilder();
            foreach (var b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.*".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlDecode(s, e); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }
}

