// Stand-in for the Unity engine: the HTTP transport under UnityWebRequest and WWW. Every request
// goes through one shared HttpClient on a background task; its outcome (status, body, error) is
// handed to the frame loop with Engine.Post, so callers see the result on a later frame.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What came back from one request.</summary>
    internal sealed class HttpOutcome
    {
        public long code;           // the HTTP status, 0 when no response arrived
        public byte[] data;         // the body received (null when none)
        public bool networkError;   // no complete response: connect failure, timeout, abort
        public bool httpError;      // a response with a status outside 2xx
        public string error;        // null on success
    }

    internal static class HttpTransfer
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Sends the request on a background task. progress (0..1 of the body, when its length is
        /// known) is called on that task; done is called on the frame loop.
        /// </summary>
        internal static void Start(HttpRequestMessage request, int timeoutSeconds, CancellationToken abort,
            Action<float> progress, Action<HttpOutcome> done)
        {
            Task.Run(async () =>
            {
                HttpOutcome outcome = await Run(request, timeoutSeconds, abort, progress);
                Engine.Post(() => done(outcome));
            });
        }

        static async Task<HttpOutcome> Run(HttpRequestMessage request, int timeoutSeconds, CancellationToken abort,
            Action<float> progress)
        {
            var r = new HttpOutcome();
            using (var timeout = timeoutSeconds > 0
                       ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds))
                       : new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(abort, timeout.Token))
            {
                try
                {
                    using (HttpResponseMessage resp = await s_Client.SendAsync(request,
                               HttpCompletionOption.ResponseHeadersRead, linked.Token))
                    {
                        r.code = (long)resp.StatusCode;
                        long? total = resp.Content.Headers.ContentLength;
                        var body = new MemoryStream();
                        using (Stream s = await resp.Content.ReadAsStreamAsync(linked.Token))
                        {
                            byte[] chunk = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(chunk, 0, chunk.Length, linked.Token)) > 0)
                            {
                                body.Write(chunk, 0, n);
                                if (total > 0 && progress != null)
                                    progress(Math.Min(1f, body.Length / (float)total.Value));
                            }
                        }
                        r.data = body.ToArray();
                        if (!resp.IsSuccessStatusCode)
                        {
                            r.httpError = true;
                            r.error = string.Format("HTTP/{0}.{1} {2} {3}", resp.Version.Major, resp.Version.Minor,
                                r.code, resp.ReasonPhrase);
                        }
                    }
                }
                catch (OperationCanceledException) when (abort.IsCancellationRequested)
                {
                    r.networkError = true;
                    r.error = "Request aborted";
                }
                catch (OperationCanceledException)
                {
                    r.networkError = true;
                    r.error = "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    r.networkError = true;
                    r.error = e.HttpRequestError == HttpRequestError.NameResolutionError
                        ? "Cannot resolve destination host"
                        : "Cannot connect to destination host";
                }
                catch (Exception e)
                {
                    r.networkError = true;
                    r.error = e.Message;
                }
                finally
                {
                    request.Dispose();
                }
            }
            if (r.networkError) r.httpError = false;
            return r;
        }
    }
}
