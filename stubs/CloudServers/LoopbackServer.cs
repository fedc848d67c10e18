// Stand-in for a cloud storage server: an HTTP server on 127.0.0.1 that keeps its files in a
// folder. Dropbox, Google Drive and OneDrive each get a subclass that answers their protocol.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CloudServers
{
    public abstract class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected LoopbackServer(string folder)
        {
            Folder = Directory.CreateDirectory(folder).FullName;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The folder that holds the files.
        /// </summary>
        public string Folder { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// The address that the client's endpoint setting points at.
        /// </summary>
        public abstract string Url { get; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    if (context.Request.Headers["Authorization"] == null && context.Request.QueryString["access_token"] == null)
                    {
                        Reply(context, 401, new { error = "unauthorized" });
                    }
                    else
                    {
                        Handle(context, Uri.UnescapeDataString(context.Request.RawUrl.Split('?')[0]));
                    }
                }
                catch (FileNotFoundException e) { Reply(context, 404, new { error = "not_found", message = e.Message }); }
                catch (DirectoryNotFoundException e) { Reply(context, 404, new { error = "not_found", message = e.Message }); }
                catch (Exception e) { Reply(context, 500, new { error = e.Message }); }
            }
        }

        protected abstract void Handle(HttpListenerContext context, string path);

        /// <summary>
        /// The full path in the folder of a slash-separated item path.
        /// </summary>
        protected string Local(string path)
        {
            return Path.Combine(Folder, path.Trim('/').Replace('/', Path.DirectorySeparatorChar));
        }

        protected static byte[] Body(HttpListenerContext context)
        {
            using (var memory = new MemoryStream())
            {
                var input = context.Request.InputStream;
                if (context.Request.Headers["Content-Encoding"] == "gzip") input = new GZipStream(input, CompressionMode.Decompress);
                input.CopyTo(memory);
                return memory.ToArray();
            }
        }

        protected static T Json<T>(HttpListenerContext context)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Body(context)));
        }

        protected static void Reply(HttpListenerContext context, int status, object json)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json)), "application/json");
        }

        protected static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Deletes a file or a folder with its contents; a missing item throws.
        /// </summary>
        protected void DeleteItem(string local)
        {
            if (Directory.Exists(local)) Directory.Delete(local, true);
            else if (File.Exists(local)) File.Delete(local);
            else throw new FileNotFoundException("Not found: " + local);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
