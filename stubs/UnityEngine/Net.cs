// Stand-in for Unity's WWW, WWWForm and Ping: real requests (http/https, file://, jar:file://zip!/entry) and pings in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// This stub only needs AddField and the derived headers and data below; no other WWWForm
    /// member is provided.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] result = new byte[0];
        string err;

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? result : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(result) : ""; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Task.Run(() => Fetch(url, form == null ? null : new FormUrlEncodedContent(form.fields)));
        }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData == null ? null : new ByteArrayContent(postData)));
        }

        void Fetch(string address, HttpContent post)
        {
            try
            {
                if (address.StartsWith("jar:file://"))
                {
                    string rest = address.Substring("jar:file://".Length);
                    int bang = rest.IndexOf('!');
                    using (ZipArchive zip = ZipFile.OpenRead(rest.Substring(0, bang)))
                    {
                        ZipArchiveEntry entry = zip.GetEntry(rest.Substring(bang + 1).TrimStart('/'));
                        if (entry == null) throw new FileNotFoundException("entry not found: " + rest.Substring(bang + 1));
                        using (Stream s = entry.Open())
                        using (MemoryStream m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            result = m.ToArray();
                        }
                    }
                }
                else if (address.StartsWith("file://"))
                    result = File.ReadAllBytes(new Uri(address).LocalPath);
                else
                {
                    // When Host.webAddress is set, every http or https request keeps its path and
                    // query but goes to that host instead, which Unity never does.
                    if (Host.webAddress != null) address = Host.webAddress.TrimEnd('/') + new Uri(address).PathAndQuery;
                    HttpResponseMessage r = post == null ? client.GetAsync(address).Result : client.PostAsync(address, post).Result;
                    result = r.Content.ReadAsByteArrayAsync().Result;
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                err = inner.Message;
                result = new byte[0];
            }
            done = true;
        }

        /// <summary>
        /// Disposing does nothing here, unlike Unity, where Dispose aborts an unfinished request
        /// and frees its resources.
        /// </summary>
        public void Dispose() { }
    }

    // a real ping; Host.pingAddress, when set, redirects every ping there
    public sealed class Ping
    {
        volatile bool done;
        volatile int ms = -1;
        public string ip { get; private set; }
        public bool isDone { get { return done; } }
        public int time { get { return ms; } }

        public Ping(string address)
        {
            ip = address;
            string target = Host.pingAddress ?? address;
            Task.Run(() =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply r = p.Send(target, 1000);
                        if (r.Status == System.Net.NetworkInformation.IPStatus.Success) { ms = (int)r.RoundtripTime; done = true; }
                    }
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Empty here, unlike Unity, where DestroyPing releases the ping.
        /// </summary>
        public void DestroyPing() { }
    }
}
