// Stand-in for UnityEngine.WWW and WWWForm: working replacement doing real HTTP (System.Net.Http) on a background task.
// The setting BELVIRIA_HOST_MAP ("203.0.113.10=127.0.0.1:8085;...") replaces a host named in a URL by its mapping; a
// host that is neither loopback nor mapped fails at once with an error and no network traffic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Yielded from a coroutine it waits, one frame at a time, until the request is done.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        volatile bool done;
        string _error;
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            Uri uri;
            string failure;
            if (!TryMap(url, out uri, out failure)) { Finish(null, failure); return; }

            var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (form != null)
            {
                var content = new ByteArrayContent(form.data);
                foreach (var h in form.headers) content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                request.Content = content;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                }
                catch (Exception e) { Finish(null, e.Message); }
            });
        }

        void Finish(byte[] body, string failure)
        {
            if (body != null) _bytes = body;
            _error = failure;
            done = true;
        }

        static bool TryMap(string url, out Uri uri, out string failure)
        {
            failure = null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { failure = "Invalid URL: " + url; return false; }
            foreach (string entry in (Environment.GetEnvironmentVariable("BELVIRIA_HOST_MAP") ?? "").Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                string host = entry.Substring(0, eq).Trim(), target = entry.Substring(eq + 1).Trim();
                if (!string.Equals(host, uri.Host, StringComparison.OrdinalIgnoreCase) && host != uri.Authority) continue;
                Uri mapped;
                if (!Uri.TryCreate(uri.Scheme + "://" + target, UriKind.Absolute, out mapped)) break;
                var b = new UriBuilder(uri) { Host = mapped.Host };
                if (!mapped.IsDefaultPort || target.EndsWith(":" + mapped.Port)) b.Port = mapped.Port;
                uri = b.Uri;
                return true;
            }
            if (uri.IsLoopback) return true;
            failure = "Cannot resolve destination host: " + uri.Host + " (not loopback and not mapped by BELVIRIA_HOST_MAP)";
            return false;
        }

        Task task;

        /// <summary>A poll waits up to one frame's step of real time for the reply, so that game time and the
        /// network's real time pass alike while a request is in flight.</summary>
        bool Poll()
        {
            if (!done && task != null) task.Wait(TimeSpan.FromSeconds(EngineLoop.FrameStep));
            return done;
        }

        /// <summary>
        /// Unlike Unity's isDone, which only reads the request's state, each read here goes through
        /// Poll and may block the calling thread for up to one frame step while the reply is still
        /// pending.
        /// </summary>
        public bool isDone { get { return Poll(); } }
        public string error { get { return done ? _error : null; } }
        public string text
        {
            get
            {
                byte[] b = done ? _bytes : new byte[0];
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; // UTF-8 byte order mark
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public override bool keepWaiting { get { return !Poll(); } }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();
        readonly string boundary = "belviria-" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", files.Count == 0
                    ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + boundary + "\"" } };
            }
        }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                var ms = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in fields)
                    write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files)
                {
                    write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName
                        + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    write("\r\n");
                }
                write("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
