using System;
using System.Collections.Generic;
using System.Linq;
using C1.Scaffolder.Scaffolders;
using C1.Web.Mvc;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Models
{
    /// <summary>
    /// What the configuration dialog edits: the component, and the controller and action its code goes to.
    /// </summary>
    internal class ComponentOptionsModel
    {
        IControllerDescriptor _selectedController;
        IActionDescriptor _selectedAction;

        public ComponentOptionsModel(IServiceProvider serviceProvider, Component component)
        {
            ServiceProvider = serviceProvider;
            Component = component;
            // Starts empty, so the dialog has no tabs until pages are added.
            Pages = new List<Uri>();
            var project = (IMvcProject)serviceProvider.GetService(typeof(IMvcProject));
            var descriptor = (IScaffolderDescriptor)serviceProvider.GetService(typeof(IScaffolderDescriptor));
            // Only the open view's area is listed. With no view open, the null area lists
            // controllers outside areas.
            Controllers = project.GetControllerDescriptors(descriptor.View == null ? null : descriptor.View.AreaName).ToList();
            // An open view starts with its own controller and action selected.
            if (descriptor.View != null)
            {
                IActionDescriptor action;
                // The fields are set directly, so no change events fire during construction.
                _selectedController = project.GetController(descriptor.View, out action);
                _selectedAction = action;
            }
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public Component Component { get; private set; }

        /// <summary>
        /// The editor pages the dialog shows in its tabs.
        /// </summary>
        public IList<Uri> Pages { get; private set; }

        public IEnumerable<IControllerDescriptor> Controllers { get; private set; }

        public IEnumerable<IActionDescriptor> Actions
        {
            // Empty rather than null while no controller is chosen.
            get { return _selectedController == null ? Enumerable.Empty<IActionDescriptor>() : _selectedController.Actions; }
        }

        public IControllerDescriptor SelectedController
        {
            get { return _selectedController; }
            set
            {
                // Reselecting the same controller keeps the chosen action and raises no event.
                if (_selectedController == value)
                {
                    return;
                }

                _selectedController = value;
                // A new controller resets the action to its first one, or to null when it has
                // none. Only SelectedControllerChanged fires, so listeners must read
                // SelectedAction again.
                _selectedAction = Actions.FirstOrDefault();
                SelectedControllerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IActionDescriptor SelectedAction
        {
            get { return _selectedAction; }
            set
            {
                // There is no equality check, so setting the same action still raises the event.
                _selectedAction = value;
                SelectedActionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The code can be generated once a controller and one of its actions are chosen.
        /// </summary>
        public virtual bool IsValid
        {
            get { return _selectedController != null && _selectedAction != null; }
        }

        /// <summary>
        /// False here. A bound control with a chosen model type overrides it.
        /// </summary>
        public virtual bool ShouldSerializeGenericParameter
        {
            get { return false; }
        }

        public event EventHandler IsValidChanged;

        public event EventHandler SelectedControllerChanged;

        public event EventHandler SelectedActionChanged;

        /// <summary>
        /// Subclasses call this when their own validity inputs change. The selection setters here
        /// do not raise it.
        /// </summary>
        protected void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
