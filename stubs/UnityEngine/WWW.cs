// Stand-in for the Unity engine: UnityEngine.WWW and WWWForm (real HTTP through HttpClient; UNITY_WWW_URL_MAP rewrites URL prefixes).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Client = new HttpClient();

        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapUrl(url));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(() => Send(request));
        }

        // UNITY_WWW_URL_MAP = prefix=replacement[;prefix=replacement], read on each request.
        static string MapUrl(string url)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_WWW_URL_MAP");
            if (string.IsNullOrEmpty(map)) return url;
            // The first entry whose prefix starts the URL wins, and only that prefix is replaced:
            // with the map "a=b;c=d", the URL "cx" becomes "dx". An entry with no "=" or with
            // nothing before it is skipped.
            foreach (string entry in map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                string prefix = entry.Substring(0, eq).Trim();
                if (url.StartsWith(prefix, StringComparison.Ordinal)) return entry.Substring(eq + 1).Trim() + url.Substring(prefix.Length);
            }
            return url;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = "No answer from " + request.RequestUri.Host + ": " + e.Message;
            }
            finally
            {
                request.Dispose();
                m_Done = true;
            }
        }

        public bool isDone { get { return m_Done; } }
        public override bool keepWaiting { get { return !m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
    }

    // Fields are sent url-encoded, as Unity does when no binary data is added.
    public class WWWForm
    {
        List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
