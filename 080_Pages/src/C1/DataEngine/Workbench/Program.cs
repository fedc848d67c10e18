using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ElectronNET.API;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace C1.DataEngine.Workbench
{
    /// <summary>
    /// The start: the web host of the pages, and the Electron window when an Electron host started the app.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The workspace folder the pages work on.
        /// </summary>
        public static Workspace Workspace { get; } = new Workspace();

        public static async Task Main(string[] args)
        {
            var standIn = args.Any(a => a.StartsWith("/electronPort", StringComparison.OrdinalIgnoreCase)) ? null : StartHostStandIn(ref args);
            var host = Host.CreateDefaultBuilder(args).ConfigureWebHostDefaults(web => web
                .UseElectron(args)
                // The pages take JSON bodies from the workbench's own scripts.
                .ConfigureServices(services => services.AddRazorPages(o => o.Conventions.ConfigureFilter(new IgnoreAntiforgeryTokenAttribute())))
                .Configure(app => app
                    .UseMiddleware<MetadataWatcherMiddleware>()
                    .UseRouting()
                    .UseEndpoints(endpoints => endpoints.MapRazorPages()))).Build();
            await host.StartAsync();
            if (HybridSupport.IsElectronActive)
            {
                await Electron.WindowManager.CreateWindowAsync();
            }
            await host.WaitForShutdownAsync();
            standIn?.Kill();
        }

        /// <summary>
        /// With no Electron host, starts the host's stand-in (stubs/ElectronHost, Node) on a free port and
        /// adds that port to the arguments, so that the pages run as a web app; without Node or the
        /// stand-in the app runs with no host.
        /// </summary>
        private static Process StartHostStandIn(ref string[] args)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "stubs", "ElectronHost", "main.js")))
            {
                dir = dir.Parent;
            }
            if (dir == null)
            {
                return null;
            }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            try
            {
                var standIn = Process.Start(new ProcessStartInfo("node", $"main.js {port}") { WorkingDirectory = Path.Combine(dir.FullName, "stubs", "ElectronHost") });
                while (!standIn.HasExited)
                {
                    try
                    {
                        new TcpClient("127.0.0.1", port).Dispose();
                        args = args.Append("/electronPort=" + port).ToArray();
                        return standIn;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            return null;
        }
    }
}
