// Stand-in for the Unity engine: WWW.LoadFromCacheOrDownload (downloads an asset bundle over HTTP,
// progress 0..1 with the bytes received, result published on the frame loop), its in-memory cache
// keyed by (url, version), ThreadPriority and Caching.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Caching
    {
        /// <summary>The cache is in memory and always ready.</summary>
        public static bool ready => true;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>A downloaded bundle file, and the bundle made from it while that is still loaded.</summary>
        sealed class CacheEntry { public byte[] bytes; public AssetBundle bundle; }

        static readonly Dictionary<(string, int), CacheEntry> s_Cache = new Dictionary<(string, int), CacheEntry>();

        readonly string m_Url;
        readonly int m_Version;
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        bool m_Done;
        bool m_Disposed;
        float m_Progress;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_AssetBundle;

        WWW(string url, int version)
        {
            m_Url = url;
            m_Version = version;
        }

        public string url => m_Url;
        public bool isDone => m_Done;
        public float progress => m_Done ? 1f : m_Progress;
        public string error => m_Error;
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
        public AssetBundle assetBundle => m_AssetBundle;
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting => !m_Done;

        /// <summary>
        /// Loads the bundle at url. A bundle already fetched with the same url and version comes
        /// from the cache without a download; either way it is ready on a later frame.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW(url, version);
            if (s_Cache.TryGetValue((url, version), out CacheEntry cached))
            {
                Engine.Post(() => www.Finish(new HttpOutcome { code = 200, data = cached.bytes }));
                return www;
            }
            HttpRequestMessage message;
            try { message = new HttpRequestMessage(HttpMethod.Get, url); }
            catch (Exception e)
            {
                string reason = e.Message;
                Engine.Post(() => www.Finish(new HttpOutcome { networkError = true, error = reason }));
                return www;
            }
            HttpTransfer.Start(message, 0, www.m_Abort.Token,
                p => Engine.Post(() => { if (!www.m_Done) www.m_Progress = p; }),
                www.Finish);
            return www;
        }

        // On the frame loop: keep the bytes, make the bundle (reusing the cached one while it is
        // still loaded), remember a good file in the cache, then report done.
        void Finish(HttpOutcome r)
        {
            m_Bytes = r.data;
            m_Error = r.error;
            if (m_Error == null)
            {
                var key = (m_Url, m_Version);
                s_Cache.TryGetValue(key, out CacheEntry entry);
                if (entry != null && entry.bundle != null) m_AssetBundle = entry.bundle;
                else
                {
                    m_AssetBundle = AssetBundle.FromDocument(m_Bytes, BundleName(m_Url));
                    if (m_AssetBundle == null) m_Error = "The file at '" + m_Url + "' is not an AssetBundle";
                    else s_Cache[key] = new CacheEntry { bytes = m_Bytes, bundle = m_AssetBundle };
                }
            }
            m_Progress = 1f;
            m_Done = true;
        }

        static string BundleName(string url)
        {
            string path = url;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>Aborts a download still in flight.</summary>
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!m_Done) m_Abort.Cancel();
        }
    }
}
