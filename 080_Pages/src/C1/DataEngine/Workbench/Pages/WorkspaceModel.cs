/*
 * Opens a workspace folder in the Electron shell and loads its metadata for the page. A GET
 * without a path shows a folder picker, then redirects back with the chosen folder, the current
 * workspace path, or to Index. A GET with a path disposes the shared Program.Workspace and reports
 * a missing folder in an error dialog. Otherwise it reinitializes the workspace, loads
 * metadata.xml into BaseTables and Queries, passes the path to MetadataWatcherMiddleware and sets
 * the window title. Outside Electron nothing happens.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using C1.DataEngine;
using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    public class WorkspaceModel : PageModel
    {
        public IEnumerable<DataSource> BaseTables { get; set; }

        public IEnumerable<DataSource> Queries { get; set; }

        public string Path { get; internal set; }

        [ViewData]
        public string Title { get; set; }

        public async Task<IActionResult> OnGetAsync(string path = null)
        {
            if (HybridSupport.IsElectronActive)
            {
                if (path == null)
                {
                    var mainWindow = Electron.WindowManager.BrowserWindows.First();
                    var promise = await Electron.Dialog.ShowOpenDialogAsync(mainWindow, new OpenDialogOptions
                    {
                        Properties = new OpenDialogProperty[] {
                            OpenDialogProperty.openDirectory
                        }
                    });

                    // Exactly one entry means a folder was chosen. With any other count, the
                    // handler falls back to the open workspace or to Index.
                    if (promise.Length == 1)
                    {
                        return RedirectToPage("Workspace", new { path = promise[0] });
                    }
                    else if (!string.IsNullOrEmpty(Program.Workspace.Path))
                    {
                        return RedirectToPage("Workspace", new { path = Program.Workspace.Path });
                    }
                    else
                    {
                        return RedirectToPage("Index");
                    }
                }

                if (path != null)
                {
                    // Disposal comes before the folder check, so a missing folder leaves no
                    // workspace initialized.
                    Program.Workspace.Dispose();

                    if (!Directory.Exists(path))
                    {
                        string iconPath = null;
                        var appPath = await Electron.App.GetAppPathAsync();
                        var dir = System.IO.Path.GetDirectoryName(appPath);
                        
                        // On platforms other than Windows and Linux, iconPath stays null.
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            iconPath = System.IO.Path.Combine(dir, @"bin\Assets\c1.ico");
                        } else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                        {
                            iconPath = System.IO.Path.Combine(dir, @"bin/Assets/c1.png");
                        }

                        await Electron.Dialog.ShowMessageBoxAsync(new MessageBoxOptions("Workspace folder does not exist")
                        {
                            Type = MessageBoxType.error,
                            Title = "C1DataEngine Workbench",
                            Detail = path,
                            Buttons = new string[] { "OK"},
                            Icon = iconPath
                        });

                        // The missing path is passed along to Index as a route value.
                        return RedirectToPage("Index", new { path = path });
                    }

                    Program.Workspace.Init(path);
                    var metadata = await Metadata.Load(System.IO.Path.Combine(path, "metadata.xml"));
                    BaseTables = metadata.BaseTables;
                    Queries = metadata.Queries;
                    Path = path;
                    // The middleware receives the same folder the workspace was initialized with.
                    MetadataWatcherMiddleware.Path = path;

                    var win = Electron.WindowManager.BrowserWindows.First();
                    win?.SetRepresentedFilename(path);

                    // On Windows, "C:\data\sales" yields the title suffix "sales".
                    var pathParts = path.Split(System.IO.Path.DirectorySeparatorChar);
                    Title = "C1DataEngine Workbench — " + pathParts[pathParts.Length - 1];
                }
            }

            // A null result lets Razor Pages render this page using the properties set above.
            return null;
        }
    }
}
