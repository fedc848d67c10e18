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
    /// Replaces an existing control rather than inserting one: the old markup span is removed just
    /// before the new snippets are applied.
    /// </summary>
    internal class C1CodeUpdater : C1CodeGenerator
    {
        public C1CodeUpdater(IControlScaffolder scaffolder, MVCControl controlSetting)
            : base(scaffolder)
        {
            this.controlSetting = controlSetting;
        }

        MVCControl controlSetting;

        internal override void BeforeGenerateCode()
        {
            base.BeforeGenerateCode();
            // StartIndex and EndIndex come from parsing at the time the control was captured;
            // edits to the view made afterwards would shift the span being removed.
            ViewEditor.RemoveContent(ServiceProvider, controlSetting.StartIndex, controlSetting.EndIndex);
        }

        public override void GenerateCode(MvcProjectItem controllerItem, IControllerDescriptor controller, IActionDescriptor action, IViewDescriptor view)
        {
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
            (C1.Web.Mvc.ServiceManager.Instance as ServiceContainer).AddService(typeof(IViewSnippets), viewSnippet);

            this.Scaffolder.BeforeSerializeComponent();
            // UpdateComponent is given the parsed control so the rewritten output matches the
            // existing code, rather than being serialized from scratch.
            string component = ViewSerializer.UpdateComponent(this.Scaffolder.OptionsModel.Component, C1.Web.Mvc.ServiceManager.Instance, null, this.controlSetting);
            // Tag-style controls are marked so the snippet is emitted as a tag instead of a code
            // block.
            viewSnippet.AddComponent(new CustomComponentHtmlSnippet(component, controlSetting.CodeType == BlockCodeType.Tag));
            this.Scaffolder.AfterSerializeComponent();

            // The removal happens after serialization and before any snippet is applied, so the
            // new content replaces the old range.
            BeforeGenerateCode();

            // The controller is applied before the view, the reverse of the base class order.
            controllerSnippet.Apply(ServiceProvider);
            viewSnippet.Apply(ServiceProvider);

            AfterGenerateCode();

            controllerItem.Source.SafeSave();
            view.ProjectItem.Source.SafeSave();
            view.ProjectItem.Source.SafeOpen();
        }
    }
}
