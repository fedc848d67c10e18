// Stand-in for xsp4, the host of an ASP.NET site (Debian's mono-xsp4 4.2 does not start on Mono
// 6.8): serves the site's folder on 127.0.0.1 through ASP.NET's own HttpRuntime, one request at a
// time. Usage: mono AspNetHost.exe SITEFOLDER PORT
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var root = Path.GetFullPath(args[0]);
            // ASP.NET loads the host class in the site's own domain, from its bin folder.
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(root, "bin", "AspNetHost.exe"), true);
            var site = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", root);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Serving " + root + " on http://127.0.0.1:" + args[1] + "/");
            while (true)
            {
                var context = listener.GetContext();
                var url = context.Request.Url;
                var response = site.Process(url.AbsolutePath.TrimStart('/'), url.Query.TrimStart('?'));
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
        }
    }

    /// <summary>
    /// The site, in its ASP.NET application domain.
    /// </summary>
    public class Site : MarshalByRefObject
    {
        public Response Process(string page, string query)
        {
            var worker = new Worker(page, query);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            return new Response { Status = worker.Status, ContentType = worker.ContentType, Body = worker.Body.ToArray() };
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    [Serializable]
    public class Response
    {
        public int Status;
        public string ContentType;
        public byte[] Body;
    }

    /// <summary>
    /// A GET request whose status, content type and body are kept.
    /// </summary>
    internal class Worker : SimpleWorkerRequest
    {
        public readonly MemoryStream Body = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
        public int Status = 200;
        public string ContentType = "text/html";

        public Worker(string page, string query) : base(page, query, TextWriter.Null)
        {
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            if (index == HeaderContentType) ContentType = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            Body.Write(data, 0, length);
        }

        public override void EndOfRequest()
        {
            Done.Set();
        }
    }
}
