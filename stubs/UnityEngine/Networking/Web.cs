// Stand-in for Unity's web requests: UnityEngine.WWW, WWWForm and UnityEngine.Networking.UnityWebRequest,
// DownloadHandler(Buffer). Real HTTP through HttpClient on a background task; coroutines poll isDone each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpJob _job;

        public WWW(string url) { _job = new HttpJob(new HttpRequestMessage(HttpMethod.Get, url)); }

        public WWW(string url, WWWForm form)
        {
            _job = new HttpJob(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.Fields) });
        }

        public override bool keepWaiting => !isDone;
        public bool isDone => _job.IsDone;
        public float progress => isDone ? 1f : _job.Progress;
        public string error => !isDone ? null : _job.Failure ?? (_job.Code >= 400 ? $"{_job.Code} {_job.Reason}" : null);
        public byte[] bytes => isDone ? _job.Data ?? Array.Empty<byte>() : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }

    // One HTTP exchange run on a background task. A frame that asks whether it is done waits for it up to one
    // frame of real time, so simulated time does not race ahead of the network.
    internal sealed class HttpJob
    {
        /// <summary>
        /// Every request gets a fixed 30-second timeout, which then reports "Request timeout";
        /// Unity's UnityWebRequest.timeout defaults to zero, meaning no timeout.
        /// </summary>
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task _task;
        int _waitedFrame = -1;

        internal long Code;
        internal string Reason;
        internal string Failure;
        internal byte[] Data;
        internal float Progress;

        internal HttpJob(HttpRequestMessage request, Action<HttpJob> done = null) { _task = Task.Run(() => Run(request, done)); }

        internal bool IsDone
        {
            get
            {
                if (!_task.IsCompleted && _waitedFrame != Time.frameCount)
                {
                    _waitedFrame = Time.frameCount;
                    _task.Wait(TimeSpan.FromSeconds(1.0 / 30));
                }
                return _task.IsCompleted;
            }
        }

        async Task Run(HttpRequestMessage request, Action<HttpJob> done)
        {
            try
            {
                using var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                Code = (long)response.StatusCode;
                Reason = response.ReasonPhrase;
                var length = response.Content.Headers.ContentLength ?? 0;
                using var stream = await response.Content.ReadAsStreamAsync();
                var data = new MemoryStream();
                var buffer = new byte[16384];
                int n;
                while ((n = await stream.ReadAsync(buffer)) > 0)
                {
                    data.Write(buffer, 0, n);
                    if (length > 0) Progress = Math.Min(0.99f, (float)data.Length / length);
                }
                Data = data.ToArray();
            }
            catch (Exception e)
            {
                Failure = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            Progress = 1f;
            Thread.MemoryBarrier();
            done?.Invoke(this);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpRequestMessage _message;
        HttpJob _job;
        UnityWebRequestAsyncOperation _operation;

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            _message = new HttpRequestMessage(method, url) { Content = content };
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri, null);
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formData.Fields));

        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => _operation != null && _operation.isDone;

        public string error => !isDone ? null : _job.Failure ?? (_job.Code >= 400 ? $"HTTP/1.1 {_job.Code} {_job.Reason}" : null);

        public void SetRequestHeader(string name, string value) => _message.Headers.TryAddWithoutValidation(name, value);

        // The operation is marked done (and the download handler filled) by the request's background task.
        public AsyncOperation Send()
        {
            // A second call returns the first operation here; Unity throws
            // InvalidOperationException for a request that was already sent.
            if (_operation != null) return _operation;
            var op = new UnityWebRequestAsyncOperation();
            _operation = op;
            _job = new HttpJob(_message, job =>
            {
                if (downloadHandler != null) downloadHandler.data = job.Data ?? Array.Empty<byte>();
                Thread.MemoryBarrier();
                op.isDone = true;
            });
            return op;
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose aborts and releases the native request.
        /// </summary>
        public void Dispose() { }
    }
}
