using System;
using System.ComponentModel.Design;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.Services;
using C1.Scaffolder.Snippets;
using C1.Scaffolder.UI;
using C1.Scaffolder.VS;
using C1.Web.Mvc;
using C1.Web.Mvc.Services;
using EnvDTE;
using C1.Scaffolder.Extensions;
using C1.Web.Mvc.Serialization;

namespace C1.Scaffolder
{
    /// <summary>
    /// Writes a newly configured control into the view and any supporting code into the controller,
    /// then saves both and opens the view.
    /// </summary>
    internal class C1CodeGenerator
    {
        public C1CodeGenerator(IControlScaffolder scaffolder)
        {
            this.Scaffolder = scaffolder;
            this.ServiceProvider = scaffolder.ServiceProvider;
        }

        #region Properties

        public IControlScaffolder Scaffolder { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        #endregion end of region Properities

        #region Code Generation

        /// <summary>
        /// Generates the server side code, clientside controller and client side view.
        /// </summary>
        /// <param name="controllerItem">The controller.</param>
        /// <param name="controller">The controller descriptor.</param>
        /// <param name="action">The action methods to be generated in server side.</param>
        /// <param name="view">The client side view to be generated.</param>
        public virtual void GenerateCode(MvcProjectItem controllerItem, IControllerDescriptor controller, IActionDescriptor action, IViewDescriptor view)
        {
            // Assumes the provider holds a ScaffolderDescriptor; any other type turns into null
            // here and fails on the next line.
            ScaffolderDescriptor scaffolderDescriptor = ServiceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;
            scaffolderDescriptor.ShouldSerializeGenericParameter = this.Scaffolder.OptionsModel.ShouldSerializeGenericParameter;
            scaffolderDescriptor.ControllerItem = controllerItem;
            scaffolderDescriptor.Controller = controller;
            scaffolderDescriptor.Action = action;
            scaffolderDescriptor.View = view;
            scaffolderDescriptor.TemplateParameters = this.Scaffolder.TemplateParameters;

            var controllerSnippet = new ControllerSnippet(scaffolderDescriptor);

            (C1.Web.Mvc.ServiceManager.Instance as ServiceContainer).AddService(typeof(IControllerSnippets), controllerSnippet);

            var viewSnippet = new ViewSnippet();
            (C1.Web.Mvc.ServiceManager.Instance as ServiceContainer).AddService( typeof(IViewSnippets), viewSnippet);

            // Serialization is wrapped by the scaffolder's before and after hooks, so the
            // component is prepared just for this step.
            this.Scaffolder.BeforeSerializeComponent();
            string component = ViewSerializer.SerializeComponent(this.Scaffolder.OptionsModel.Component,
                                                                               C1.Web.Mvc.ServiceManager.Instance);
            viewSnippet.AddComponent(component);
            this.Scaffolder.AfterSerializeComponent();

            BeforeGenerateCode();

            // The view is written before the controller here; C1CodeUpdater applies them in the
            // opposite order.
            viewSnippet.Apply(ServiceProvider);
            controllerSnippet.Apply(ServiceProvider);

            AfterGenerateCode();

            // The controller is saved first, then the view is saved and opened so the user sees
            // the result.
            controllerItem.Source.SafeSave();
            view.ProjectItem.Source.SafeSave();
            view.ProjectItem.Source.SafeOpen();
        }

        internal virtual void BeforeGenerateCode()
        {
        }

        internal virtual void AfterGenerateCode()
        {
        }
        #endregion
    }
}
