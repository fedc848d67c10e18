using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Network;
using GrapeCity.Enterprise.Data.DataSource.Extension;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.Extension.Tests
{
    public class SourceLoaderTests
    {
        private static string Read(string connectionString)
        {
            var loader = SourceLoaderProvider.GetLoader(connectionString);
            using (var reader = new StreamReader(loader.Load(connectionString)))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Port 0 lets the OS choose a free port. The listener is stopped so the caller can bind
        /// that port afterwards.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A loopback server: /basic wants Basic u:p; /token grants "A1" for the password grant with
        /// the client's Basic header and "A2" for refresh token "R1"; /oauth accepts A1 once, then
        /// only A2. Every Authorization header received is logged.
        /// </summary>
        private static (HttpListener, string, List<string>) StartServer()
        {
            string prefix = $"http://127.0.0.1:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var log = new List<string>();
            // A1 works only once, which makes the second load fall back to the refresh token.
            bool a1Used = false;
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is disposed, and that ends the loop.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    string auth = context.Request.Headers["Authorization"];
                    // The body is read so the log line and the /token checks can see the form
                    // fields.
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    lock (log) log.Add($"{context.Request.Url.AbsolutePath} {auth} {body}");
                    string reply = null;
                    switch (context.Request.Url.AbsolutePath)
                    {
                        case "/basic":
                            reply = auth == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("u:p")) ? "basic data" : null;
                            break;
                        case "/token":
                            // The password grant also needs the client id and secret c:s in a
                            // Basic header.
                            if (body.Contains("grant_type=password") && body.Contains("username=u") && auth == "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("c:s")))
                                reply = "{\"access_token\":\"A1\",\"refresh_token\":\"R1\"}";
                            else if (body.Contains("grant_type=refresh_token") && body.Contains("refresh_token=R1"))
                                reply = "{\"access_token\":\"A2\"}";
                            break;
                        case "/oauth":
                            if (auth == "Bearer A1" && !a1Used) { a1Used = true; reply = "oauth data 1"; }
                            else if (auth == "Bearer A2") reply = "oauth data 2";
                            break;
                    }
                    // Any request not matched above gets a 401 with body "{}".
                    context.Response.StatusCode = reply == null ? 401 : 200;
                    var bytes = Encoding.UTF8.GetBytes(reply ?? "{}");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            // The caller owns the listener. Disposing it stops the serving loop.
            return (listener, prefix, log);
        }

        [Fact]
        public void GetLoader_LoadsFileAndEmbeddedTextAndHonoursRegisteredKeys()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "file data");
            Assert.Equal("file data", Read("URI=" + file));
            Assert.Equal("{\"a\":1}", Read("EmbeddedData='{\"a\":1}'"));
            // A URI to a missing file matches no loader, so the result is null rather than an
            // exception.
            Assert.Null(SourceLoaderProvider.GetLoader("URI=" + file + ".missing"));

            var keyed = new KeyedLoader();
            SourceLoaderProvider.Register("test-key", keyed);
            try
            {
                Assert.Same(keyed, SourceLoaderProvider.GetLoader("Key=test-key"));
                // A key can be registered only once; a second registration throws.
                Assert.Equal(GcErrorCode.RegisterLoaderKeyExists, Assert.Throws<GcException>(() => SourceLoaderProvider.Register("test-key", keyed)).ErrorCode);
            }
            finally
            {
                // The registry is static, so the key is removed even on failure to keep it from
                // leaking into other tests.
                SourceLoaderProvider.Deregister("test-key");
            }
            Assert.Null(SourceLoaderProvider.GetLoader("Key=test-key"));
            // Deregistering a key that is not present also throws.
            Assert.Equal(GcErrorCode.DeregisterLoaderKeyNotExists, Assert.Throws<GcException>(() => SourceLoaderProvider.Deregister("test-key")).ErrorCode);
        }

        private class KeyedLoader : ILoadSource
        {
            public bool CouldLoad(string connectionString, string key) => connectionString == "Key=" + key;
            public Stream Load(string connectionString) => new MemoryStream();
            public string GetDescription(string connectionString) => "keyed";
            /// <summary>
            /// Clone returns this, so Assert.Same holds whether or not the provider clones
            /// registered loaders.
            /// </summary>
            public object Clone() => this;
        }

        [Fact]
        public void NetSourceLoader_SendsBasicCredentialsOnlyWhenGiven()
        {
            var (listener, prefix, log) = StartServer();
            using (listener)
            {
                Assert.Equal("basic data", Read($"URI={prefix}basic;AuthMode=Basic;UserName=u;Password=p"));
                var refused = Assert.Throws<GcException>(() => Read($"URI={prefix}basic"));
                Assert.Equal(GcErrorCode.NetReqUnAuthored, refused.ErrorCode);
                // Without credentials there is no Authorization header and no body, so the entry
                // is the path plus two spaces.
                lock (log) Assert.Equal($"/basic  ", log[log.Count - 1]);
            }
        }

        [Fact]
        public void NetSourceLoader_OAuth2PasswordGrantThenRefresh()
        {
            var (listener, prefix, log) = StartServer();
            using (listener)
            {
                string cs = $"URI={prefix}oauth;AuthMode=OAuth2;TokenEndpoint={prefix}token;ClientId=c;ClientSecret=s;UserName=u;Password=p";
                var loader = SourceLoaderProvider.GetLoader(cs);
                using (var reader = new StreamReader(loader.Load(cs)))
                    Assert.Equal("oauth data 1", reader.ReadToEnd());
                using (var reader = new StreamReader(loader.Load(cs)))
                    Assert.Equal("oauth data 2", reader.ReadToEnd());
                // The second load got A2 by the refresh grant with R1, not by repeating the
                // password grant.
                lock (log) Assert.Contains(log, l => l.StartsWith("/token") && l.Contains("grant_type=refresh_token"));
            }
        }

        [Fact]
        public async Task GCGetAsync_RetriesThenThrowsHttpErrorWithTheCause()
        {
            // Nothing listens on the freed port, so every attempt fails. The final error is
            // HttpError carrying the HttpRequestException.
            var error = await Assert.ThrowsAsync<GcException>(() => new HttpClient().GCGetAsync($"http://127.0.0.1:{FreePort()}/none", 2));
            Assert.Equal(GcErrorCode.HttpError, error.ErrorCode);
            Assert.IsType<HttpRequestException>(error.InnerException);
        }
    }
}
