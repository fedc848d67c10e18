using System;
using System.Collections.Generic;
using System.Linq;
using C1.Scaffolder.Extensions;
using C1.Scaffolder.Models.Input;
using C1.Scaffolder.VS;
using C1.Web.Mvc;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Models
{
    /// <summary>
    /// The options of a control that can show the items of a model type of the project.
    /// </summary>
    internal class DataBoundOptionsModel : ControlOptionsModel
    {
        public DataBoundOptionsModel(IServiceProvider serviceProvider, Component component)
            : base(serviceProvider, component)
        {
            ItemsBoundControl = new ItemsBoundControl();
            ItemsBoundControl.IsBoundChanged += (s, e) =>
            {
                OnBoundModeChanged();
                OnIsValidChanged();
            };
            var project = (MvcProject)serviceProvider.GetService(typeof(IMvcProject));
            // The model types are the project's classes that are neither controllers nor page models.
            ModelTypes = project.CodeTypes.Where(c => c.Kind == EnvDTE.vsCMElement.vsCMElementClass && !c.IsController() && !c.IsPageModel())
                .Select(c => new ModelTypeDescription(c)).ToList();
        }

        public ItemsBoundControl ItemsBoundControl { get; private set; }

        public IList<ModelTypeDescription> ModelTypes { get; private set; }

        public override bool IsBoundMode
        {
            get { return ItemsBoundControl.IsBound; }
        }

        /// <summary>
        /// A bound control needs its model type.
        /// </summary>
        public override bool IsValid
        {
            get { return base.IsValid && (!ItemsBoundControl.IsBound || ItemsBoundControl.ModelType != null); }
        }

        public override bool ShouldSerializeGenericParameter
        {
            get { return ItemsBoundControl.IsBound && ItemsBoundControl.ModelType != null; }
        }
    }
}
