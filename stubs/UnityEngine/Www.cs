// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP GET through HttpClient (system proxy from HTTP_PROXY).
// The simulated clock stands still while it runs: isDone waits for the download, so it ends within the frame that asks.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> task;
        public string url { get; }
        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                using var r = await client.GetAsync(url);
                if (!r.IsSuccessStatusCode) throw new HttpRequestException($"{(int)r.StatusCode} {r.ReasonPhrase}");
                return await r.Content.ReadAsByteArrayAsync();
            });
        }
        public bool isDone => ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
        public float progress => isDone ? 1f : 0f;
        public string error => !task.IsCompleted ? null : task.IsFaulted ? (task.Exception.GetBaseException().Message ?? "error") : task.IsCanceled ? "Request timeout" : null;
        public byte[] bytes => task.IsCompletedSuccessfully ? task.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }
}
