using System.IO;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Services;
using C1.Scaffolder.UI;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;
using Microsoft.AspNet.Scaffolding;

namespace C1.Scaffolder
{
    /// <summary>
    /// The generator Add > New Scaffolded Item runs: the user picks a control, configures it and chooses its
    /// controller and action; the control goes into that action's view, which is created when missing.
    /// </summary>
    public class C1ScaffolderCodeGenerator : ICodeGenerator
    {
        IControlScaffolder _scaffolder;

        public C1ScaffolderCodeGenerator(CodeGenerationContext context, CodeGeneratorInformation information)
        {
            Context = context;
            Information = information;
        }

        public CodeGenerationContext Context { get; private set; }

        public CodeGeneratorInformation Information { get; private set; }

        public bool ShowUIAndValidate()
        {
            ControlSelectionWindow window = new ControlSelectionWindow(false);
            var showDialog = window.ShowDialog();
            // A closed or cancelled selection dialog returns false before any scaffolder is
            // created.
            if (!showDialog.HasValue || !showDialog.Value)
            {
                return false;
            }

            _scaffolder = ScaffolderFactory.CreateInstance(Context.ServiceProvider, Context, window.SelectedControl, false);
            // IsDesignTime is on only while the configuration dialog is open.
            DesignHelper designHelper = _scaffolder.ServiceProvider.GetService(typeof(IDesignHelper)) as DesignHelper;
            designHelper.IsDesignTime = true;
            var showControlDialog = new ControlConfigurationWindow(_scaffolder.OptionsModel).ShowDialog();
            // Reset as soon as the dialog closes, whatever its result.
            designHelper.IsDesignTime = false;
            return showControlDialog.HasValue && showControlDialog.Value;
        }

        public void GenerateCode()
        {
            // Runs first so the bound model type is in TemplateParameters before any code is
            // written.
            _scaffolder.BeforeGenerateCode();
            var mvcProject = (MvcProject)_scaffolder.ServiceProvider.GetService(typeof(IMvcProject));
            var controller = _scaffolder.OptionsModel.SelectedController;
            // For Razor Pages the action plays no part in the path. The page model's name names
            // the file.
            var action = _scaffolder.OptionsModel.SelectedAction;

            // Views/Home/Index.cshtml for an MVC action, Pages/Index.cshtml for a page model, under Areas/X/ in an area.
            var viewPath = mvcProject.IsRazorPages
                ? Path.Combine("Pages", mvcProject.SelectedPageFolder, controller.Name)
                : Path.Combine("Views", controller.Name, action.Name);
            // An area prefixes the path. For example, area Admin gives
            // Areas/Admin/Views/Home/Index.
            if (!string.IsNullOrEmpty(mvcProject.SelectedAreaName))
            {
                viewPath = Path.Combine("Areas", mvcProject.SelectedAreaName, viewPath);
            }

            // The extension follows the project language: .cshtml for C#, .vbhtml otherwise.
            var viewItem = FileEditor.EnsureViewImportsFile(mvcProject, viewPath + (mvcProject.IsCs ? ".cshtml" : ".vbhtml"));
            var view = MvcProjectItem.Get(viewItem, mvcProject).ViewDescriptor;
            // Passes the action's own file together with the view resolved above.
            new C1CodeGenerator(_scaffolder).GenerateCode(action.ProjectItem, controller, action, view);
        }
    }
}
