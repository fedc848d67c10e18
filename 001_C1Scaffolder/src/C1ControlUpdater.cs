using C1.Scaffolder.Extensions;
using C1.Scaffolder.Localization;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Services;
using EnvDTE;
using System;
using C1.Web.Mvc.Services;
using C1.Scaffolder.VS;
using C1.Scaffolder.UI;
using C1.Web.Mvc;
using Microsoft.AspNet.Scaffolding;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;

namespace C1.Scaffolder
{
    /// <summary>
    /// Finds the supported control at the caret in the active document, shows its configuration
    /// dialog, and rewrites that control's markup.
    /// </summary>
    public class C1ControlUpdater
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ControlUpdater"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public C1ControlUpdater(IServiceProvider serviceProvider = null)
        {
            // Without a provider, a ServiceBag exposing DTE replaces the global ServiceManager
            // instance. This affects every other user of ServiceManager.Instance.
            if(serviceProvider == null)
            {
                DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;

                ServiceBag serviceBag = new ServiceBag(serviceProvider, null);
                serviceBag.AddService(typeof(DTE), dte);

                C1.Web.Mvc.ServiceManager.UpdateInstance(serviceBag);

                (C1.Web.Mvc.ServiceManager.Instance as ServiceContainer).AddService(typeof(EnvDTE.DTE), dte);

                this.ServiceProvider = C1.Web.Mvc.ServiceManager.Instance;
            }
            else
            {
                this.ServiceProvider = serviceProvider;
            }

            // The control is captured once at construction, so ShowForm works on the document
            // state from that moment.
            mvcControl = GetControl(this.ServiceProvider);
        }

        #endregion end of Constructor

        #region Tools        
        /// <summary>
        /// Returns null on any exception, when there is no active document, or when the control is
        /// not in the supported list.
        /// </summary>
        public static MVCControl GetControl(IServiceProvider serviceProvider)
        {
            try
            {
                DTE dte = (DTE)serviceProvider.GetService(typeof(DTE));

                MVCControl thisControl = null;
                if (dte != null && dte.ActiveDocument != null)
                {
                    var pro = dte.ActiveDocument.ProjectItem;

                    // Documents outside a project still pass through the filter; thisControl is
                    // null here, so the result is null.
                    if (pro == null || pro.ContainingProject == null)
                    {
                        return GetSupportedControl(thisControl);
                    }

                    var p = pro.ContainingProject;
                    // The false argument is passed through as it stands to MvcProject.
                    var mvcProject = new MvcProject(p, false);
                    var parserManager = new ParserManager();
                    thisControl = parserManager.GetMVCControl(serviceProvider, mvcProject);
                }

                return GetSupportedControl(thisControl);
            }
            catch (Exception)
            {
                return null;
            }
        }       

        public MVCControl Control => mvcControl;

        public IServiceProvider ServiceProvider { get; private set; }

        public void ShowForm()
        {
             if (!ShowFormInternal())
             {
                 return;
             } 
             GenerateCode();
        }

        private bool ShowFormInternal()
        {
            if (mvcControl == null)
                return false;

            _scaffolder = ScaffolderFactory.CreateInstance(ServiceProvider, null, mvcControl, true, true);
            DesignHelper designHelper = _scaffolder.ServiceProvider.GetService(typeof(IDesignHelper)) as DesignHelper;
            // Design-time mode is on only while the dialog is open. An exception in ShowDialog
            // would leave it set, since it is not reset in a finally.
            designHelper.IsDesignTime = true;
            {
                ControlConfigurationWindow window = new ControlConfigurationWindow(_scaffolder.OptionsModel);
                var showDialog = window.ShowDialog();
                designHelper.IsDesignTime = false;
                // A cancelled or closed dialog (null or false) ends the flow without changing any
                // code.
                if (!showDialog.HasValue || !showDialog.Value)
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

             var codeGenerator = new C1CodeUpdater(_scaffolder, mvcControl);
             codeGenerator.GenerateCode(_scaffolder.OptionsModel.SelectedAction.ProjectItem, _scaffolder.OptionsModel.SelectedController,
                                        _scaffolder.OptionsModel.SelectedAction, mvcProject.ActiveItem.ViewDescriptor);
        }

        #endregion

        MVCControl mvcControl;

        IControlScaffolder _scaffolder;

        /// <summary>
        /// Filters by control name with exact, case-sensitive matching; any name not listed yields
        /// null, and the quick action is then not offered.
        /// </summary>
        static MVCControl GetSupportedControl(MVCControl control)
        {
            if (control == null)
                return null;

            switch(control.Name)
            {
                case "FlexGrid":
                case "MultiRow":
                case "FlexSheet":
                case "FlexChart":
                case "FlexPie":
                case "FlexRadar":
                case "Sunburst":
                case "TabPanel":
                case "DashboardLayout":
                case "InputMask":
                case "InputNumber":
                case "InputTime":
                case "InputDateTime":
                case "InputDate":
                case "AutoComplete":
                case "MultiAutoComplete":
                case "ComboBox":
                case "InputColor":
                case "MultiSelect":
                case "PivotEngine":
                case "PivotPanel":
                case "PivotGrid":
                case "PivotChart":
                case "Slicer":
                    return control;
                default:
                    return null;
            }
        }
    }
}
