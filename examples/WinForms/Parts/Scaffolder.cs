using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using C1.Scaffolder;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.VS;
using C1.Util.Licensing;
using C1.Web.Mvc.Services;
using EnvDTE;
using VisualStudio.Host;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// Does Visual Studio's and the dialogs' part for the scaffolder (001/002) on a small ASP.NET MVC 5 project it
        /// makes (in the folder given, or a temporary one): behind the trial's licence check, inserts a FlexGrid into the
        /// open view, finds it at the caret and updates it, then prints the files the editors wrote.
        /// </summary>
        [Part("scaffolder")]
        private static int Scaffolder(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ScaffolderSite"));
            var files = new Dictionary<string, string>
            {
                { "Site.csproj", "<Project ToolsVersion=\"15.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n  <PropertyGroup>\n    <TargetFrameworkVersion>v4.7.2</TargetFrameworkVersion>\n  </PropertyGroup>\n</Project>" },
                { "Controllers/HomeController.cs", "using System.Web.Mvc;\n\nnamespace Site.Controllers\n{\n    public class HomeController : Controller\n    {\n        public ActionResult Index()\n        {\n            return View();\n        }\n    }\n}" },
                { "Views/Home/Index.cshtml", "@{\n    ViewBag.Title = \"Home\";\n}\n<h2>Home</h2>\n" },
                { "Views/Shared/_Layout.cshtml", "<html>\n<head>\n    <title>@ViewBag.Title</title>\n</head>\n<body>@RenderBody()</body>\n</html>" },
                { "Views/Web.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <system.web.webPages.razor>\n    <pages>\n      <namespaces>\n        <add namespace=\"System.Web.Mvc\" />\n      </namespaces>\n    </pages>\n  </system.web.webPages.razor>\n</configuration>" },
                { "packages.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<packages>\n  <package id=\"Microsoft.AspNet.Mvc\" version=\"5.2.7\" targetFramework=\"net472\" />\n</packages>" },
                { "Properties/AssemblyInfo.cs", "[assembly: System.Reflection.AssemblyTitle(\"Site\")]" }
            };
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file.Key)));
                File.WriteAllText(Path.Combine(folder, file.Key), file.Value);
            }
            var view = Path.Combine(folder, "Views/Home/Index.cshtml");
            var project = FileHost.OpenProject(Path.Combine(folder, "Site.csproj"));
            FileHost.OpenDocument(project, "Views/Home/Index.cshtml", 1);
            var services = new ServiceContainer();
            services.AddService(typeof(DTE), project.DTE);
            Console.WriteLine("insert enabled (no control at the caret): " + (C1ControlUpdater.GetControl(services) == null));

            // The configuration dialog's licence check comes first: on a new machine a trial, with its nag (the about box).
            var licence = ProviderInfo.Validate(typeof(C1ScaffolderCodeGeneratorFactory), null, false);
            if (licence.ShouldNag)
                ShowForm(new AboutForm(typeof(C1ScaffolderCodeGeneratorFactory), licence, true));

            // Insert: the selection and configuration dialogs' part (FlexGrid, id "grid"), then what the insert command generates.
            var scaffolder = ScaffolderFactory.CreateInstance(services, null, "FlexGrid", true);
            scaffolder.OptionsModel.Component.Id = "grid";
            scaffolder.BeforeGenerateCode();
            var options = scaffolder.OptionsModel;
            new C1CodeGenerator(scaffolder).GenerateCode(options.SelectedAction.ProjectItem, options.SelectedController, options.SelectedAction,
                ((MvcProject)scaffolder.ServiceProvider.GetService(typeof(IMvcProject))).ActiveItem.ViewDescriptor);

            // Update: the caret in the grid, as the update command and the quick action see it; the dialog sets a width.
            FileHost.OpenDocument(project, "Views/Home/Index.cshtml", File.ReadAllText(view).IndexOf("FlexGrid", StringComparison.Ordinal));
            var updater = new C1ControlUpdater(services);
            Console.WriteLine("update enabled (" + updater.Control.Name + " at the caret, offsets " + updater.Control.StartIndex + "-" + updater.Control.EndIndex + ")");
            var updating = ScaffolderFactory.CreateInstance(updater.ServiceProvider, null, updater.Control, true, true);
            updating.OptionsModel.Component.Width = "400px";
            updating.BeforeGenerateCode();
            options = updating.OptionsModel;
            new C1CodeUpdater(updating, updater.Control).GenerateCode(options.SelectedAction.ProjectItem, options.SelectedController, options.SelectedAction,
                ((MvcProject)updating.ServiceProvider.GetService(typeof(IMvcProject))).ActiveItem.ViewDescriptor);

            foreach (var name in files.Keys.Concat(new[] { "Properties/licenses.licx" }).Where(n => !n.EndsWith("AssemblyInfo.cs")))
                Console.WriteLine("== " + name + "\n" + File.ReadAllText(Path.Combine(folder, name)));
            return 0;
        }
    }
}
