using System;
using System.Linq;
using C1.Scaffolder.Scaffolders;
using C1.Web.Mvc;

namespace C1.Scaffolder.Models
{
    /// <summary>
    /// The options of a control: whether it goes into an open view, and whether it is bound to a model.
    /// </summary>
    internal class ControlOptionsModel : ComponentOptionsModel
    {
        public ControlOptionsModel(IServiceProvider serviceProvider, Component component)
            : base(serviceProvider, component)
        {
            var descriptor = (IScaffolderDescriptor)serviceProvider.GetService(typeof(IScaffolderDescriptor));
            IsInsertOnCodePage = descriptor.IsInsert;
        }

        /// <summary>
        /// True when the control goes into the open view, whose controller exists already.
        /// </summary>
        public bool IsInsertOnCodePage { get; private set; }

        public string ControllerName
        {
            get { return SelectedController == null ? null : SelectedController.Name + "Controller"; }
        }

        public bool ControllerExist()
        {
            return Controllers.Any(c => string.Equals(c.Name + "Controller", ControllerName, StringComparison.OrdinalIgnoreCase));
        }

        public virtual bool IsBoundMode
        {
            get { return false; }
        }

        public event EventHandler BoundModeChanged;

        protected void OnBoundModeChanged()
        {
            BoundModeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
