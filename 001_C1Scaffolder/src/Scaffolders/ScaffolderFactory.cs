using System;
using System.ComponentModel;
using C1.Scaffolder.Models;
using C1.Scaffolder.Models.Dashboard;
using C1.Scaffolder.Models.Input;
using C1.Scaffolder.Models.Sheet;
using C1.Scaffolder.Services;
using C1.Scaffolder.VS;
using C1.Web.Mvc;
using C1.Web.Mvc.Services;
using EnvDTE;
using Microsoft.AspNet.Scaffolding;
using Component = C1.Web.Mvc.Component;

namespace C1.Scaffolder.Scaffolders
{
    /// <summary>
    /// Creates the scaffolder of a control, with the services of its run: the project, the descriptor of the
    /// view it goes to and the design helper. These become the shared ServiceManager instance.
    /// </summary>
    internal static class ScaffolderFactory
    {
        const string PagePath = "/C1.Scaffolder;component/src/UI/";

        /// <summary>
        /// A scaffolder for a new control of the given name.
        /// </summary>
        public static IControlScaffolder CreateInstance(IServiceProvider serviceProvider, CodeGenerationContext context, string controlName, bool isInsert)
        {
            return CreateInstance(serviceProvider, context, controlName, null, isInsert, false);
        }

        /// <summary>
        /// A scaffolder for a control found in a view: the component starts with the control's settings.
        /// </summary>
        public static IControlScaffolder CreateInstance(IServiceProvider serviceProvider, CodeGenerationContext context, MVCControl control, bool isInsert, bool isUpdate)
        {
            return CreateInstance(serviceProvider, context, control.Name, control, isInsert, isUpdate);
        }

        private static IControlScaffolder CreateInstance(IServiceProvider serviceProvider, CodeGenerationContext context, string name, MVCControl control, bool isInsert, bool isUpdate)
        {
            var services = new ServiceBag(serviceProvider, context);
            ServiceManager.UpdateInstance(services);
            var project = context != null ? context.ActiveProject : ((DTE)services.GetService(typeof(DTE))).ActiveDocument.ProjectItem.ContainingProject;
            var mvcProject = new MvcProject(project, isInsert);
            var activeItem = isInsert ? mvcProject.ActiveItem : null;
            services.AddService(typeof(IMvcProject), mvcProject);
            services.AddService(typeof(IDesignHelper), new DesignHelper());
            services.AddService(typeof(IScaffolderDescriptor), new ScaffolderDescriptor
            {
                IsInsert = isInsert,
                IsUpdate = isUpdate,
                View = activeItem == null ? null : activeItem.ViewDescriptor
            });

            ComponentOptionsModel model;
            string extension = null;
            string page = null;
            switch (name)
            {
                case "FlexGrid":
                case "FlexPie":
                case "FlexRadar":
                case "Sunburst":
                    model = new DataBoundOptionsModel(services, new Component(name));
                    break;
                case "MultiRow":
                    model = new DataBoundOptionsModel(services, new Component(name));
                    extension = "MultiRow";
                    break;
                case "FlexChart":
                    model = new DataBoundOptionsModel(services, new FlexChart());
                    page = "FlexChart/Annotation.xaml";
                    break;
                case "FlexSheet":
                    model = new FlexSheetOptionsModel(services, new FlexSheet());
                    extension = "FlexSheet";
                    page = "FlexSheet/AppendedSheets.xaml";
                    break;
                case "DashboardLayout":
                    model = new DashboardOptionsModel(services, new DashboardLayout());
                    page = "Dashboard/AttachLayouts.xaml";
                    break;
                case "TabPanel":
                    model = new ControlOptionsModel(services, new Component(name));
                    break;
                case "InputMask":
                case "InputNumber":
                case "InputTime":
                case "InputDateTime":
                case "InputDate":
                case "InputColor":
                case "AutoComplete":
                case "MultiAutoComplete":
                case "ComboBox":
                case "MultiSelect":
                    model = new FormInputOptionsModel(services, new FormInput(name));
                    page = "Input/ValueBinding.xaml";
                    break;
                case "PivotEngine":
                    model = new DataBoundOptionsModel(services, new Component(name));
                    extension = "Olap";
                    break;
                case "PivotPanel":
                case "PivotGrid":
                case "PivotChart":
                case "Slicer":
                    model = new ControlOptionsModel(services, new Component(name));
                    extension = "Olap";
                    page = name == "Slicer" ? "Slicer/Appearance.xaml" : null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(name), name, "The control can't be scaffolded.");
            }

            model.Pages.Add(new Uri(PagePath + "Settings.xaml", UriKind.Relative));
            if (page != null)
            {
                model.Pages.Add(new Uri(PagePath + page, UriKind.Relative));
            }

            if (control != null)
            {
                Fill(model.Component, control);
            }

            return new ControlScaffolder(services, model, extension);
        }

        /// <summary>
        /// Sets the component's settings from the literal values found in the view; expressions stay in the
        /// parsed control and are written back as they were.
        /// </summary>
        private static void Fill(Component component, MVCControl control)
        {
            component.ParsedSetting = control;
            var properties = TypeDescriptor.GetProperties(component);
            foreach (var parsed in control.Properties.Values)
            {
                var property = properties.Find(parsed.Name, true);
                if (parsed.NeedTextEditor || property == null || property.IsReadOnly)
                {
                    continue;
                }

                var text = (string)parsed.Value;
                if (control.CodeType == BlockCodeType.Code)
                {
                    // In a code block a string keeps its quotes and an enum value its type name.
                    text = text.StartsWith("\"", StringComparison.Ordinal) ? text.Substring(1, text.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\")
                        : property.PropertyType.IsEnum ? text.Substring(text.LastIndexOf('.') + 1) : text;
                }

                property.SetValue(component, property.Converter.ConvertFromInvariantString(text));
            }
        }
    }
}
