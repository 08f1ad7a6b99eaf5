// Stand-in for the Unity engine (UnityEngine.dll): WWW (real HTTP through HttpClient, on a background task), WWWForm and AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly string m_Url;
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Texture2D m_Texture;
        AssetBundle m_AssetBundle;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();

        public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Interlocked.Increment(ref Host.s_PendingWWW);
            Task.Run(delegate { Run(postData, headers); });
        }

        static Dictionary<string, string> ToDictionary(Hashtable h)
        {
            if (h == null) return null;
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
            return d;
        }

        void Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (m_Url == null) throw new ArgumentException("URL is null");
                if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(m_Url.Substring(7));
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                    else m_Error = "Couldn't open file " + path;
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_Url);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage resp = s_Client.SendAsync(req, m_Cancel.Token).GetAwaiter().GetResult())
                {
                    Dictionary<string, string> rh = new Dictionary<string, string>();
                    rh["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_Headers = rh;
                    m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
            }
            finally
            {
                m_Done = true;
                Interlocked.Decrement(ref Host.s_PendingWWW);
            }
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// progress and uploadProgress jump from 0 to 1 only when the request finishes, unlike
        /// Unity, where they rise through the fraction already sent or received.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        /// <summary>
        /// bytesDownloaded stays 0 until the request finishes, unlike Unity, which counts bytes as
        /// they arrive.
        /// </summary>
        public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
        public string text
        {
            get
            {
                if (!m_Done) { Debug.LogError("WWW is not ready downloading yet"); return ""; }
                return Encoding.UTF8.GetString(m_Bytes);
            }
        }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_Done) m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }
        /// <summary>
        /// This gives the same readable texture as texture, unlike Unity, which returns a texture
        /// without a readable CPU copy.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>
        /// The clip is a blank named after the URL's file name, and the downloaded bytes are never
        /// decoded, unlike Unity, which builds the clip from the data; GetAudioClip ignores threeD.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip(Path.GetFileNameWithoutExtension(m_Url ?? "")); } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && m_Done && m_Error == null) m_AssetBundle = new AssetBundle(m_Bytes);
                return m_AssetBundle;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null && m_Done) tex.LoadImage(m_Bytes); }

        public void Dispose()
        {
            if (!m_Done) m_Cancel.Cancel();
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The encoding argument is ignored because WebUtility.UrlDecode always decodes as UTF-8,
        /// unlike Unity, which uses the given encoding.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            return WebUtility.UrlDecode(s);
        }

        /// <summary>
        /// version is ignored and nothing is cached, so each call downloads again, unlike Unity,
        /// which serves a cached bundle of that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public sealed class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_Values.Add(e.GetBytes(value ?? ""));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Names.Add(fieldName);
            m_Values.Add(contents ?? new byte[0]);
            m_FileNames.Add(fileName ?? (fieldName + ".dat"));
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0) ms.WriteByte((byte)'&');
                        Write(ms, WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    Write(ms, "--" + m_Boundary + "\r\n");
                    Write(ms, "Content-Type: " + m_Types[i] + "\r\n");
                    if (m_FileNames[i] != null)
                        Write(ms, "Content-disposition: form-data; name=\"" + m_Names[i] + "\"; filename=\"" + m_FileNames[i] + "\"\r\n");
                    else
                        Write(ms, "Content-disposition: form-data; name=\"" + m_Names[i] + "\"\r\n");
                    Write(ms, "\r\n");
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(MemoryStream ms, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            ms.Write(b, 0, b.Length);
        }
    }

    // A bundle's data may name its assets, a "name<tab>type" line each (a UnityEngine type): Load(name) gives a blank of that type.
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();

        internal AssetBundle(byte[] data)
        {
            foreach (string line in Encoding.UTF8.GetString(data ?? new byte[0]).Split('\n'))
            {
                string[] cols = line.Trim().Split('\t');
                Type t = cols.Length == 2 ? typeof(Object).Assembly.GetType("UnityEngine." + cols[1]) : null;
                if (t != null) m_Types[cols[0]] = t;
            }
        }

        /// <summary>
        /// mainAsset is always null, LoadAll is always empty, Contains is always false even for
        /// names Load finds, and Unload does nothing, unlike Unity, where these reflect the
        /// bundle's contents.
        /// </summary>
        public Object mainAsset { get { return null; } }
        public Object Load(string name)
        {
            Type t;
            if (!m_Types.TryGetValue(name, out t)) return null;
            // a GameObject is the prefab the host registered for this bundle asset (else a blank one)
            return t == typeof(GameObject) ? Resources.Load("AssetBundles/" + name, t) : Load(name, t);
        }
        public Object Load(string name, Type type) { return Resources.Placeholder(name, type); }
        /// <summary>
        /// The request comes back already finished, unlike Unity, which loads the asset over later
        /// frames.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_Asset = Load(name, type);
            r.m_Done = true;
            return r;
        }
        public Object[] LoadAll() { return new Object[0]; }
        public Object[] LoadAll(Type type) { return new Object[0]; }
        public bool Contains(string name) { return false; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
