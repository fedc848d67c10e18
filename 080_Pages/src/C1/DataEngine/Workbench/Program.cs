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
        }
    }
}
