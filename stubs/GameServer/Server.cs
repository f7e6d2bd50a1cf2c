// Stand-in for the game's backend (the PHP scripts on the game's web server, not rebuilt; answers
// the calls the client makes): the HTTP side. Posts to any path ending in "<Controller>.php" are
// routed by the file name and the form field "function"; GETs serve the asset bundle zips and the
// advertisers' pictures that the answers link to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Answers on http://127.0.0.1:&lt;port&gt;/. Each instance keeps its own accounts and other
    /// records in memory, so tests can start one per test.
    /// </summary>
    public class Server : IDisposable
    {
        /// <summary>A 1x1 PNG: advertisers' pictures are loaded but not drawn.</summary>
        private static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        private readonly Backend backend;
        private HttpListener listener;
        private RoomServer rooms;

        /// <summary>Content from the Data folder beside the program.</summary>
        public Server()
            : this(Path.Combine(AppContext.BaseDirectory, "Data"))
        {
        }

        public Server(string dataFolder)
        {
            backend = new Backend(new Content(dataFolder));
        }

        /// <summary>"http://127.0.0.1:&lt;port&gt;/" once started; the client's serverURL is this plus any folder, e.g. "nogrid/".</summary>
        public string Url { get; private set; }

        public int Port { get; private set; }

        /// <summary>Starts listening; port 0 picks a free one.</summary>
        public void Start(int port)
        {
            if (listener != null)
            {
                throw new InvalidOperationException("The server is already started.");
            }
            for (int attempt = 1; listener == null; attempt++)
            {
                int chosen = port == 0 ? FreePort() : port;
                HttpListener candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    candidate.Close();
                    continue;
                }
                listener = candidate;
                Port = chosen;
                Url = "http://127.0.0.1:" + chosen + "/";
            }
            Thread loop = new Thread(Listen) { IsBackground = true, Name = "GameServer " + Port };
            loop.Start(listener);
        }

        /// <summary>
        /// Starts the Photon room server stand-in, with the match server as the rooms' server side
        /// and this backend's accounts; port 0 picks a free one. Returns its port.
        /// </summary>
        public int StartRooms(int port)
        {
            rooms = new RoomServer(new MatchServer(this));
            rooms.Start(port);
            return rooms.Port;
        }

        /// <summary>A call to this backend from the match server, answered as a posted one.</summary>
        internal string Call(string file, params string[] fields)
        {
            Request call = new Request { File = file, Form = new Dictionary<string, string>(), BaseUrl = Url };
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                call.Form[fields[i]] = fields[i + 1];
            }
            lock (backend)
            {
                return backend.Answer(call);
            }
        }

        public void Stop()
        {
            if (rooms != null)
            {
                rooms.Dispose();
                rooms = null;
            }
            HttpListener own = listener;
            listener = null;
            if (own != null)
            {
                own.Stop();
                own.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>A port nobody listens on right now.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen(object state)
        {
            HttpListener own = (HttpListener)state;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = own.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            int slash = path.LastIndexOf('/');
            string folder = path.Substring(0, slash + 1);
            string file = Uri.UnescapeDataString(path.Substring(slash + 1));
            int status = 200;
            string type = "text/plain; charset=utf-8";
            byte[] body = null;
            try
            {
                if (file.EndsWith(".php", StringComparison.OrdinalIgnoreCase))
                {
                    Request call = new Request { File = file, Form = ReadForm(request), BaseUrl = "http://" + request.Url.Authority + folder };
                    string answer;
                    lock (backend)
                    {
                        answer = backend.Answer(call);
                    }
                    if (answer == null)
                    {
                        status = 404;
                        answer = "error";
                    }
                    else if (answer.StartsWith("[", StringComparison.Ordinal) || answer.StartsWith("{", StringComparison.Ordinal))
                    {
                        type = "application/json; charset=utf-8";
                    }
                    body = Encoding.UTF8.GetBytes(answer);
                }
                else if (folder.Contains("/assetbundles/") && file.EndsWith(".zip", StringComparison.Ordinal))
                {
                    lock (backend)
                    {
                        body = backend.BundleZip(file.Substring(0, file.Length - 4));
                    }
                    type = "application/zip";
                }
                else if (folder.EndsWith("/images/", StringComparison.Ordinal) && backend.IsImage(file))
                {
                    body = Picture;
                    type = "image/png";
                }
                if (body == null)
                {
                    status = 404;
                    type = "text/plain; charset=utf-8";
                    body = Encoding.UTF8.GetBytes("error");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + path + ": " + e);
                status = 500;
                type = "text/plain; charset=utf-8";
                body = Encoding.UTF8.GetBytes("error");
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The caller went away.
            }
        }

        /// <summary>The query's fields and the url-encoded form's (the form wins), as WWWForm posts them.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
            AddFields(form, request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    AddFields(form, reader.ReadToEnd());
                }
            }
            return form;
        }

        private static void AddFields(Dictionary<string, string> form, string encoded)
        {
            NameValueCollection fields = HttpUtility.ParseQueryString(encoded);
            foreach (string key in fields.AllKeys)
            {
                if (key != null)
                {
                    form[key] = fields[key];
                }
            }
        }
    }
}
