using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using C1.Scaffolder;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.VS;
using C1.Util.Licensing;
using C1.Web.Mvc;
using C1.Web.Mvc.Serialization;
using C1.Web.Mvc.Services;
using EnvDTE;
using VisualStudio.Host;
using Xunit;

namespace C1.Scaffolder.Tests
{
    public class ScaffolderTests
    {
        /// <summary>
        /// The layout the generator adds the C1 scripts to.
        /// </summary>
        const string Layout = "<html>\n<head>\n    <title>Site</title>\n</head>\n<body>@RenderBody()</body>\n</html>";

        /// <summary>
        /// xUnit creates one instance per test, so each test writes its project into its own
        /// folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "ScaffolderTests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A small ASP.NET MVC 5 project with its view open in the host, the caret at the given offset.
        /// </summary>
        ServiceContainer Site(string view, int caret, string layout = Layout)
        {
            // Pairs of relative path and file content, read two at a time below.
            var files = new[]
            {
                "Site.csproj", "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n</Project>",
                "Controllers/HomeController.cs", "using System.Web.Mvc;\nnamespace Site.Controllers\n{\n    public class HomeController : Controller\n    {\n        public ActionResult Index() { return View(); }\n    }\n}",
                "Views/Home/Index.cshtml", view,
                "Views/Shared/_Layout.cshtml", layout,
                "Views/Web.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration><system.web.webPages.razor><pages><namespaces /></pages></system.web.webPages.razor></configuration>",
                "packages.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<packages />",
                "Properties/AssemblyInfo.cs", ""
            };
            for (var i = 0; i < files.Length; i += 2)
            {
                // Nested paths such as Views/Home need their folders before the write.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_folder, files[i])));
                File.WriteAllText(Path.Combine(_folder, files[i]), files[i + 1]);
            }

            var project = FileHost.OpenProject(Path.Combine(_folder, "Site.csproj"));
            FileHost.OpenDocument(project, "Views/Home/Index.cshtml", caret);
            var services = new ServiceContainer();
            services.AddService(typeof(DTE), project.DTE);
            return services;
        }

        string Read(string name)
        {
            return File.ReadAllText(Path.Combine(_folder, name));
        }

        /// <summary>
        /// What the insert command and the updater generate once their dialogs are confirmed.
        /// </summary>
        static void Generate(IControlScaffolder scaffolder, C1CodeGenerator generator)
        {
            // BeforeGenerateCode runs before the options are read, as it does after the dialog
            // closes.
            scaffolder.BeforeGenerateCode();
            var options = scaffolder.OptionsModel;
            var project = (MvcProject)scaffolder.ServiceProvider.GetService(typeof(IMvcProject));
            generator.GenerateCode(options.SelectedAction.ProjectItem, options.SelectedController, options.SelectedAction, project.ActiveItem.ViewDescriptor);
        }

        [Fact]
        public void InsertWritesTheControlAndWhatItNeedsOnce()
        {
            var services = Site("<h2>Home</h2>\n", 1);
            Assert.Null(C1ControlUpdater.GetControl(services));

            // Both inserts go in at the same caret, so grid1 lands before grid0. The references,
            // scripts, package and licence must still appear once.
            for (var i = 0; i < 2; i++)
            {
                var scaffolder = ScaffolderFactory.CreateInstance(services, null, "FlexGrid", true);
                scaffolder.OptionsModel.Component.Id = "grid" + i;
                Generate(scaffolder, new C1CodeGenerator(scaffolder));
            }

            Assert.StartsWith("@(Html.C1().FlexGrid()\n    .Id(\"grid1\")\n)\n@(Html.C1().FlexGrid()\n    .Id(\"grid0\")\n)\n<h2>Home</h2>", Read("Views/Home/Index.cshtml").Replace("\r", ""));
            Assert.NotNull(C1ControlUpdater.GetControl(services));
            // Splitting on the text and skipping the first piece leaves one piece per occurrence.
            // Single asserts exactly one.
            Assert.Single(Read("Views/Web.config").Split(new[] { "namespace=\"C1.Web.Mvc\"" }, StringSplitOptions.None).Skip(1));
            Assert.Single(Read("Views/Shared/_Layout.cshtml").Split(new[] { "@Html.C1().Scripts().Basic()" }, StringSplitOptions.None).Skip(1));
            Assert.Single(Read("packages.config").Split(new[] { "id=\"C1.Web.Mvc\" version=\"4.5.20203.296\"" }, StringSplitOptions.None).Skip(1));
            Assert.Equal("C1.Web.Mvc.LicenseDetector, C1.Web.Mvc", Read("Properties/licenses.licx"));
            Assert.Single(Read("Site.csproj").Split(new[] { "licenses.licx" }, StringSplitOptions.None).Skip(1));
            Assert.Contains("using C1.Web.Mvc;", Read("Controllers/HomeController.cs"));
        }

        [Fact]
        public void UpdateReplacesTheSpanAndKeepsExpressions()
        {
            const string before = "<h2>Home</h2>\n";
            const string after = "\n<p>(end)</p>\n";
            // The caret lies inside the control call. The ")" inside the string literal must not
            // end the span.
            var services = Site(before + "@(Html.C1().FlexGrid().Id(\"grid\").Bind(Model.Where(m => m.Name != \")\")))" + after, before.Length + 10);
            var updater = new C1ControlUpdater(services);
            Assert.Equal("FlexGrid", updater.Control.Name);

            var scaffolder = ScaffolderFactory.CreateInstance(updater.ServiceProvider, null, updater.Control, true, true);
            Assert.Equal("grid", scaffolder.OptionsModel.Component.Id);
            scaffolder.OptionsModel.Component.Width = "400px";
            Generate(scaffolder, new C1CodeUpdater(scaffolder, updater.Control));

            // Fluent calls are written one per line. Width goes after Id, and the Bind expression
            // is kept as typed.
            Assert.Equal(before + "@(Html.C1().FlexGrid()\n    .Id(\"grid\")\n    .Width(\"400px\")\n    .Bind(Model.Where(m => m.Name != \")\"))\n)" + after,
                Read("Views/Home/Index.cshtml").Replace("\r", ""));
        }

        [Fact]
        public void ParserFindsTheOutermostControlAtTheCaret()
        {
            const string view = "<p>x</p>\n<c1-flex-grid id=\"g\" items-source=\"@Model\"><c1-flex-grid id=\"inner\"></c1-flex-grid></c1-flex-grid>\n<p>y</p>";
            var start = view.IndexOf("<c1", StringComparison.Ordinal);
            // The '>' that closes the outer end tag.
            var end = view.LastIndexOf('>', view.IndexOf("\n<p>y", StringComparison.Ordinal));

            // A caret on the opening '<' is not inside the control, and neither is one past the
            // end.
            Assert.Null(ParserManager.Parse(view, start));
            Assert.Null(ParserManager.Parse(view, end + 3));
            var control = ParserManager.Parse(view, view.IndexOf("inner", StringComparison.Ordinal));
            // A caret in the nested tag still yields the outer control. StartIndex is one past its
            // '<' and EndIndex one past its final '>'.
            Assert.Equal(new[] { "FlexGrid", (start + 1).ToString(), (end + 1).ToString() }, new[] { control.Name, control.StartIndex.ToString(), control.EndIndex.ToString() });
            Assert.False(control.Properties["Id"].NeedTextEditor);
            // ItemsSource holds the Razor expression "@Model", so it needs a text editor. Id is a
            // literal.
            Assert.True(control.Properties["ItemsSource"].NeedTextEditor);

            // A tag stays a tag when it is written back, with its expressions and its inner markup.
            var component = new C1.Web.Mvc.Component("FlexGrid") { Id = "g2", ParsedSetting = control };
            Assert.Equal("<c1-flex-grid id=\"g2\" items-source=\"@Model\">\n<c1-flex-grid id=\"inner\"></c1-flex-grid>\n</c1-flex-grid>",
                ViewSerializer.UpdateComponent(component, new ServiceContainer(), null, control).Replace("\r", ""));
        }

        [Fact]
        public void ExtensionControlsAddTheirScriptsAfterTheLastLineAndTheirLicence()
        {
            // The layout ends on its script line: the scan for scripts reaches the end of the file.
            var services = Site("<h2>Home</h2>", 1, "<head>\n@Html.C1().Styles()\n@Html.C1().Scripts().Basic()");
            var scaffolder = ScaffolderFactory.CreateInstance(services, null, "FlexSheet", true);
            Generate(scaffolder, new C1CodeGenerator(scaffolder));

            // The FlexSheet script is added on a new line after the last script line, although the
            // file has no trailing newline.
            Assert.Equal("<head>\n@Html.C1().Styles()\n@Html.C1().Scripts().Basic()\n@Html.C1().Scripts().FlexSheet()", Read("Views/Shared/_Layout.cshtml").Replace("\r", ""));
            Assert.Equal("C1.Web.Mvc.Sheet.LicenseDetector, C1.Web.Mvc.FlexSheet", Read("Properties/licenses.licx"));
            Assert.Contains("<add namespace=\"C1.Web.Mvc.Sheet.Fluent\" />", Read("Views/Web.config"));
        }

        [Fact]
        public void ANewMachineRunsATrialWithItsNag()
        {
            var context = LicenseManager.CurrentContext;
            // Validation runs under a design-time licence context. The previous context is
            // restored in finally so other tests keep theirs.
            LicenseManager.CurrentContext = new DesigntimeLicenseContext();
            try
            {
                var status = ProviderInfo.Validate(typeof(C1ScaffolderCodeGeneratorFactory), null, false);

                Assert.False(status.IsValid);
                Assert.True(status.ShouldNag);
                // A new machine has at least one day left and never more than the full evaluation
                // period.
                Assert.InRange(status.EvaluationDaysLeft, 1, LicenseInfo.EVAL_DURATION);
                Assert.Contains("evaluation version: " + status.EvaluationDaysLeft + " day(s)", AboutForm.GetStatusText(status));
            }
            finally
            {
                LicenseManager.CurrentContext = context;
            }
        }
    }
}
