using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Services;
using C1.Scaffolder.UI;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;
using System;

namespace C1.Scaffolder
{
    /// <summary>
    /// Entry point for inserting a new control: the user picks a control type, configures it, and
    /// the code is generated.
    /// </summary>
    public class C1InsertCodeGenerator
    {
        IControlScaffolder _scaffolder;

        public C1InsertCodeGenerator(IServiceProvider serviceProvider )
        {
            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public void Run()
        {
            if (!ShowUiAndValidate())
            {
                return;
            }
            GenerateCode();
        }

        private bool ShowUiAndValidate()
        {
            // Two dialogs in sequence; cancelling either one stops the flow before any file is
            // touched.
            ControlSelectionWindow window = new ControlSelectionWindow(true);
            var showDialog = window.ShowDialog();
            if (!showDialog.HasValue || !showDialog.Value)
            {
                return false;
            }
            string mvcControlLocName = window.SelectedControl;

            // The scaffolder is built from the localized control name the selection window
            // returns.
            _scaffolder = ScaffolderFactory.CreateInstance(ServiceProvider, null, mvcControlLocName, true);
            DesignHelper designHelper = _scaffolder.ServiceProvider.GetService(typeof(IDesignHelper)) as DesignHelper;
            designHelper.IsDesignTime = true;
            {
                ControlConfigurationWindow controlWindow = new ControlConfigurationWindow(_scaffolder.OptionsModel);
                var showControlDialog = controlWindow.ShowDialog();
                // Reset after the dialog closes, whatever the result; an exception would skip the
                // reset.
                designHelper.IsDesignTime = false;
                if (!showControlDialog.HasValue || !showControlDialog.Value)
                {
                    return false;
                }
            }
            return true;
        }

        private void GenerateCode()
        {
            _scaffolder.BeforeGenerateCode();
            MvcProject mvcProject = _scaffolder.ServiceProvider.GetService(typeof(IMvcProject)) as MvcProject;

            var codeGenerator = new C1CodeGenerator(_scaffolder);
            codeGenerator.GenerateCode(_scaffolder.OptionsModel.SelectedAction.ProjectItem, _scaffolder.OptionsModel.SelectedController,
                                        _scaffolder.OptionsModel.SelectedAction, mvcProject.ActiveItem.ViewDescriptor);
        }
    }
}
