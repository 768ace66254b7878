// Stand-in for Unity's WWW and WWWForm over HttpClient: a GET, or a POST of the form; a plain path or file://
// URL reads the file. A coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        Task<WebResult> task;

        public WWW(string url)
        {
            task = WebTransport.Start("GET", url, null);
        }

        public WWW(string url, WWWForm form)
        {
            task = WebTransport.Start("POST", url, form.ToContent());
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>The body received (also for an error status); null until done.</summary>
        public byte[] bytes
        {
            get { return isDone ? task.Result.Data : null; }
        }

        public string text
        {
            get { return isDone ? Encoding.UTF8.GetString(task.Result.Data) : null; }
        }

        /// <summary>Null on success; the failure, or "404 Not Found" for a status outside 2xx.</summary>
        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                WebResult r = task.Result;
                if (r.NetworkError != null)
                {
                    return r.NetworkError;
                }
                return r.Status >= 200 && r.Status < 300 ? null : (r.Status + " " + r.Reason).Trim();
            }
        }

        /// <summary>Lets go of the answer; the WWW is not to be read after this.</summary>
        public void Dispose()
        {
            task = null;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>As Unity: multipart/form-data when the form holds binary data, else url-encoded fields.</summary>
        internal HttpContent ToContent()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            var multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in fields)
            {
                var part = new StringContent(field.Value ?? "", Encoding.UTF8);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(field.Key) };
                multipart.Add(part);
            }
            foreach (var file in files)
            {
                var part = new ByteArrayContent(file.data);
                part.Headers.ContentType = new MediaTypeHeaderValue(file.mimeType);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = Quote(file.name),
                    FileName = Quote(file.fileName)
                };
                multipart.Add(part);
            }
            return multipart;
        }

        static string Quote(string s)
        {
            return "\"" + s + "\"";
        }
    }
}
