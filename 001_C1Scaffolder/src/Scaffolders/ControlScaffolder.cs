using System;
using System.Collections.Generic;
using System.Linq;
using C1.Scaffolder.Models;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Serialization;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Scaffolders
{
    /// <summary>
    /// Scaffolds a control of the core package or of one of its extension packages (FlexSheet, Olap, MultiRow):
    /// the namespaces, tag helpers, scripts, packages and licenses that package needs come with the markup.
    /// </summary>
    internal class ControlScaffolder : IControlScaffolder
    {
        /// <summary>
        /// Null for core controls. Otherwise it is the extension package name, such as FlexSheet.
        /// </summary>
        readonly string _extension;

        public ControlScaffolder(IServiceProvider serviceProvider, ComponentOptionsModel optionsModel, string extension)
        {
            ServiceProvider = serviceProvider;
            OptionsModel = optionsModel;
            TemplateParameters = new Dictionary<string, object>();
            _extension = extension;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public ComponentOptionsModel OptionsModel { get; private set; }

        public IDictionary<string, object> TemplateParameters { get; private set; }

        /// <summary>
        /// A bound control's model type becomes the generic parameter of its code block.
        /// </summary>
        public void BeforeGenerateCode()
        {
            var bound = OptionsModel as DataBoundOptionsModel;
            if (bound != null && bound.ItemsBoundControl.IsBound && bound.ItemsBoundControl.ModelType != null)
            {
                // Stores the full type name, since ModelTypeDescription.Name is the code type's
                // FullName.
                TemplateParameters["ModelType"] = bound.ItemsBoundControl.ModelType.Name;
            }
        }

        public void BeforeSerializeComponent()
        {
            var project = (MvcProject)ServiceProvider.GetService(typeof(IMvcProject));
            var viewSnippets = (IViewSnippets)ServiceProvider.GetService(typeof(IViewSnippets));
            var controllerSnippets = (IControllerSnippets)ServiceProvider.GetService(typeof(IControllerSnippets));
            // FlexSheet gives ".FlexSheet", which leads to packages like
            // C1.AspNetCore.Mvc.FlexSheet or C1.Web.Mvc.FlexSheet.
            var suffix = _extension == null ? string.Empty : "." + _extension;
            // The namespace spells FlexSheet as Sheet. FlexSheet gives C1.Web.Mvc.Sheet, while
            // Olap gives C1.Web.Mvc.Olap.
            var ns = "C1.Web.Mvc" + (_extension == null ? string.Empty : "." + _extension.Replace("FlexSheet", "Sheet"));
            var scripts = new List<string>();
            if (project.IsAspNetCore)
            {
                // Core projects use script tag helpers, and the basic scripts always come first.
                scripts.Add("<c1-basic-scripts />");
                if (_extension != null)
                {
                    // The tag name is the extension name as ToKebab converts it.
                    scripts.Add("<c1-" + ViewSerializer.ToKebab(_extension) + "-scripts />");
                }

                viewSnippets.AddImports(new[] { ns });
                viewSnippets.AddTags(new[] { "C1.AspNetCore.Mvc" + suffix });
                viewSnippets.AddPackages(new[] { "C1.AspNetCore.Mvc" + suffix });
            }
            else
            {
                // Other projects get script calls instead: Basic() first, then one call for the
                // extension.
                scripts.Add("Basic()");
                if (_extension != null)
                {
                    scripts.Add(_extension + "()");
                }

                // Non-Core views also import the Fluent namespace, and get license entries in
                // place of tag helpers.
                viewSnippets.AddImports(new[] { ns, ns + ".Fluent" });
                viewSnippets.AddPackages(new[] { "C1.Web.Mvc" + suffix });
                viewSnippets.AddLicenses(new[] { "C1.Web.Mvc" + suffix });
            }

            viewSnippets.AddScripts(scripts);
            // The controller always gets the package namespace, whether or not there is an
            // extension.
            controllerSnippets.AddUsings(new[] { ns });
        }

        /// <summary>
        /// These controls need nothing after serialization.
        /// </summary>
        public void AfterSerializeComponent()
        {
        }
    }
}
