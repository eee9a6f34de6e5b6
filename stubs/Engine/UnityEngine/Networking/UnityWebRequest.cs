// Stand-in for the Unity engine: UnityWebRequest (Get, Post with a WWWForm) over real HTTP.
// SendWebRequest starts the request on a background task; the result (status, body, error) is set
// on the frame loop and the returned operation completes there, so a coroutine waiting on it
// resumes on a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string m_Url;
        readonly string m_Method;
        byte[] m_Body;
        string m_ContentType;
        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Operation;
        bool m_Disposed;

        public UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public string url => m_Url;
        public string method => m_Method;
        /// <summary>Seconds before the request is given up; 0 means no limit.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public bool isDone => m_Operation != null && m_Operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST");
            request.m_Body = formData.Encode();
            request.m_ContentType = formData.ContentType;
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase)) m_ContentType = value;
            else m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (m_Operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent. You cannot send it again");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };

            HttpRequestMessage message;
            try
            {
                message = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
            }
            catch (Exception e)
            {
                // A malformed address fails like an unreachable host, on a later frame.
                string reason = e.Message;
                Engine.Post(() => Finish(new HttpOutcome { networkError = true, error = reason }));
                return m_Operation;
            }
            if (m_Body != null)
            {
                message.Content = new ByteArrayContent(m_Body);
                if (m_ContentType != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(m_ContentType);
            }
            foreach (var h in m_Headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);

            HttpTransfer.Start(message, timeout, m_Abort.Token, null, Finish);
            return m_Operation;
        }

        // On the frame loop: publish the outcome, then complete the operation.
        void Finish(HttpOutcome r)
        {
            responseCode = r.code;
            isNetworkError = r.networkError;
            isHttpError = r.httpError;
            error = r.error;
            if (downloadHandler != null) downloadHandler.m_Data = r.data;
            m_Operation.Complete();
        }

        /// <summary>Aborts a request still in flight (it then ends with a network error).</summary>
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!isDone) m_Abort.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>Keeps the body received, as bytes and as UTF-8 text.</summary>
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
    }
}
