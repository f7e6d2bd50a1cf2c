// Stand-in for the Unity engine: WWW and WWWForm, over real HTTP. A coroutine that yields a WWW
// resumes once the answer (or the error) is in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>
        /// mimeType is ignored in this stub, while Unity sends it as the content type of the file
        /// part.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat"));
        }

        /// <summary>URL-encoded fields, or multipart when binary data is added, as Unity sends them.</summary>
        internal HttpContent Content()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in fields)
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            foreach (Tuple<string, byte[], string> file in files)
            {
                content.Add(new ByteArrayContent(file.Item2), file.Item1, file.Item3);
            }
            return content;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<Tuple<byte[], string>> request;
        private byte[] body = new byte[0];
        private string failure;
        private bool finished;

        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            request = Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url);
            message.Content = form.Content();
            request = Send(message);
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                message.Content = new ByteArrayContent(postData);
            }
            request = Send(message);
        }

        /// <summary>Requests sent and not yet answered.</summary>
        internal static int inFlight;

        private static async Task<Tuple<byte[], string>> Send(HttpRequestMessage message)
        {
            System.Threading.Interlocked.Increment(ref inFlight);
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    byte[] content = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return Tuple.Create(content, error);
                }
            }
            catch (Exception e)
            {
                return Tuple.Create(new byte[0], e.InnerException != null ? e.InnerException.Message : e.Message);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref inFlight);
            }
        }

        public bool isDone
        {
            get
            {
                if (!finished && request.IsCompleted)
                {
                    body = request.Result.Item1;
                    failure = request.Result.Item2;
                    finished = true;
                }
                return finished;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public float progress
        {
            // Always 0.5 until the answer is in, whereas Unity reports the real progress of the
            // download.
            get { return isDone ? 1f : 0.5f; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public string text
        {
            get { return isDone ? Encoding.UTF8.GetString(body) : ""; }
        }

        public byte[] bytes
        {
            get { return isDone ? body : new byte[0]; }
        }

        /// <summary>Pictures are not drawn here: a blank texture named after the address.</summary>
        public Texture2D texture
        {
            get { return new Texture2D(2, 2) { name = url }; }
        }

        /// <summary>Pictures are not decoded here: the texture keeps its size and blank content.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
        }

        public void Dispose()
        {
        }
    }
}
