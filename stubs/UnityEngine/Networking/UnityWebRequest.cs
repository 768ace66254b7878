// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (Unity 5 form: Send, isError) over HttpClient.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        byte[] body;
        Task<WebResult> task;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandler();
        }

        public string method { get; set; }
        public DownloadHandler downloadHandler { get; private set; }

        WebResult Result
        {
            get { return task != null && task.IsCompleted ? task.Result : null; }
        }

        /// <summary>True when no answer came (refused, unreachable...); an HTTP error status is not an error here.</summary>
        public bool isError
        {
            get { return Result != null && Result.NetworkError != null; }
        }

        public string error
        {
            get { return Result == null ? null : Result.NetworkError; }
        }

        /// <summary>The HTTP status; 0 until the answer comes or when none came.</summary>
        public long responseCode
        {
            get { return Result == null ? 0 : Result.Status; }
        }

        public static UnityWebRequest Put(string url, string bodyData)
        {
            return new UnityWebRequest(url, "PUT") { body = Encoding.UTF8.GetBytes(bodyData) };
        }

        /// <summary>Lets go of the answer and the body received.</summary>
        public void Dispose()
        {
            task = null;
            downloadHandler.data = null;
        }

        /// <summary>
        /// Each call starts the request again and replaces the earlier answer, whereas Unity
        /// refuses to send a request that has already been sent.
        /// </summary>
        public AsyncOperation Send()
        {
            HttpContent content = null;
            if (body != null)
            {
                content = new ByteArrayContent(body);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            DownloadHandler handler = downloadHandler;
            task = WebTransport.Start(method, url, content).ContinueWith(t =>
            {
                handler.data = t.Result.Data;
                return t.Result;
            }, TaskContinuationOptions.ExecuteSynchronously);
            return new RequestOperation(task);
        }

        class RequestOperation : AsyncOperation
        {
            readonly Task task;

            public RequestOperation(Task task)
            {
                this.task = task;
            }

            public override bool isDone
            {
                get { return task.IsCompleted; }
            }

            public override float progress
            {
                // Progress here jumps from 0 to 1 when the answer arrives, whereas Unity reports
                // the share already transferred while the request runs.
                get { return task.IsCompleted ? 1f : 0f; }
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }
}
