using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElectronNET.API;

namespace C1.DataEngine.Workbench.Tests
{
    /// <summary>
    /// Starts the stand-in Electron host (stubs/ElectronHost, its folder dialog answering a new
    /// workspace folder) and the workbench's own Program bound to 127.0.0.1, as that host starts it.
    /// </summary>
    public sealed class WorkbenchFixture : IDisposable
    {
        private readonly Process _host;

        /// <summary>
        /// A new, empty temporary folder per fixture; it becomes the workspace, so every file the
        /// tests import or expect lies here.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("workbench").FullName;

        public ConcurrentQueue<string> HostOutput { get; } = new ConcurrentQueue<string>();

        public HttpClient Client { get; }

        public WorkbenchFixture()
        {
            // Four orders. Ann's add up to 10.5 + 7 = 17.5, and cy has no row in customers.csv,
            // which the join and pivot tests rely on.
            File.WriteAllText(Path.Combine(Folder, "orders.json"), "{\"orders\":[{\"id\":1,\"customer\":\"ann\",\"amount\":10.5}," +
                "{\"id\":2,\"customer\":\"bob\",\"amount\":3},{\"id\":3,\"customer\":\"ann\",\"amount\":7},{\"id\":4,\"customer\":\"cy\",\"amount\":1}]}");
            // Bob's city is quoted with a comma and doubled quotes inside, and his since field is
            // empty.
            File.WriteAllText(Path.Combine(Folder, "customers.csv"), "customer,city,since\nann,Oslo,2019\nbob,\"Rome, \"\"IT\"\"\",\n");
            var root = AppContext.BaseDirectory;
            // Walks up from the test output directory to the folder holding Enterprise.sln.
            while (!File.Exists(Path.Combine(root, "Enterprise.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            var hostDir = Path.Combine(root, "stubs", "ElectronHost");
            // Installs the host's packages only on the first run, when node_modules is absent.
            if (!Directory.Exists(Path.Combine(hostDir, "node_modules")))
            {
                Process.Start(new ProcessStartInfo("npm", "ci --no-audit --no-fund") { WorkingDirectory = hostDir }).WaitForExit();
            }
            int socketPort = FreePort(), webPort = FreePort();
            var listening = new ManualResetEventSlim();
            _host = new Process { StartInfo = new ProcessStartInfo("node", $"main.js {socketPort} {Folder}") { WorkingDirectory = hostDir, RedirectStandardOutput = true } };
            _host.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null) HostOutput.Enqueue(e.Data);
                // The host prints a line starting with "listening" once its socket port is open.
                // Program must not start before that.
                if (e.Data?.StartsWith("listening") == true) listening.Set();
            };
            _host.Start();
            _host.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(30));

            // Runs in the background so the constructor can go on. The arguments give the web port
            // and the host's socket port.
            _ = Task.Run(() => Program.Main(new[] { "--urls", $"http://127.0.0.1:{webPort}", "--applicationName", "C1.DataEngine.Workbench", $"/electronPort={socketPort}" }));
            // A browser window shows that the app's start-up through the host has finished.
            SpinWait.SpinUntil(() => Electron.WindowManager.BrowserWindows.Any(), TimeSpan.FromSeconds(30));
            // Redirects are not followed, so tests can read the Location header themselves.
            Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri($"http://127.0.0.1:{webPort}") };
            // Opens the temporary folder as the workspace before any test runs.
            Client.GetAsync("/Workspace?path=" + Uri.EscapeDataString(Folder)).Result.EnsureSuccessStatusCode();
        }

        public HttpResponseMessage Send(HttpMethod method, string page, string json) =>
            Client.SendAsync(new HttpRequestMessage(method, page) { Content = new StringContent(json, Encoding.UTF8, "application/json") }).Result;

        public string Import(string name, string provider, string connectionString, string sql = "select * from DefaultTable")
        {
            var body = System.Text.Json.JsonSerializer.Serialize(new { name, provider, connectionString, commandText = sql });
            Xunit.Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "/TableData", body).StatusCode);
            return name;
        }

        public string Get(string url) => Client.GetStringAsync(url).GetAwaiter().GetResult();

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port. It is freed again so the host
            // or the web server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _host.Kill();
            _host.Dispose();
        }
    }
}
