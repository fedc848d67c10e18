/*
 * Designer for the rules manager that offers edit, remove and about commands both as context-menu
 * verbs and, through C1RulesManagerActionList, as smart-tag items. Editing looks up the editor of
 * the "Rules" property and runs it with the designer itself as type-descriptor context and service
 * provider, so the editor's change notifications and dialog requests come back to this class. _pd
 * is set by EditRules and read by the context members. Removing clears the collection inside a
 * designer transaction, raising change notifications before and after so the host records it as
 * one change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using SmartAssembly.Attributes;
using System.Reflection;
using C1.Win.RulesManager.Localization;
using System.Drawing.Design;

namespace C1.Win.RulesManager.Design
{
    [DoNotObfuscateType, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class C1RulesManagerDesigner : ControlDesigner, ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
    {
        private C1RulesManager _control;
        private DesignerActionListCollection _actions;
        /// <summary>
        /// Descriptor of the "Rules" property, captured by EditRules. It stays null until EditRules
        /// runs, and it is reported to the editor and used in its change notifications.
        /// </summary>
        private PropertyDescriptor _pd;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Rejects anything that is not a C1RulesManager, so _control is never null.
            if (!(component is C1RulesManager))
            {
                throw new ArgumentException();
            }
            _control = component as C1RulesManager;
            // Each anonymous handler ignores its sender and arguments and only forwards to the
            // matching method.
            Verbs.Add(new DesignerVerb(DesignStrings.EditRules, delegate(object s, EventArgs e) { EditRules(); }));
            Verbs.Add(new DesignerVerb(DesignStrings.RemoveRules, delegate(object s, EventArgs e) { RemoveRules(); }));
            Verbs.Add(new DesignerVerb(GetAboutVerbCaption(_control.GetType().Name), delegate(object s, EventArgs e) { AboutBox(); }));
        }

        public override DesignerActionListCollection ActionLists
        {
            get 
            {
                if (_actions == null)
                {
                    _actions = new DesignerActionListCollection();
                    _actions.Add(new C1RulesManagerActionList(this));
                }
                return _actions;
            }
        }

        internal static string GetAboutVerbCaption(string name)
        {
            // Formats with the current culture. Callers pass the runtime type name, so a subclass
            // shows its own name.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, DesignStrings.StrAboutVerbCaption, name);
        }

        internal void EditRules()
        {
            // The match is case-sensitive and exact. If there is no "Rules" property, the method
            // does nothing.
            _pd = TypeDescriptor.GetProperties(_control).Find("Rules", false);
            if (_pd != null)
            {
                ISite singleSite = _control.Site;
                if (singleSite != null)
                {
                    DesignerActionUIService uiService = singleSite.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    if (uiService != null)
                    {
                        // Closes the smart-tag panel before the editor's modal dialog opens, so
                        // the panel is not left open behind it.
                        uiService.HideUI(_control);
                    }
                }
                UITypeEditor uiTypeEditor = _pd.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
                // Passing this as context and provider means that when the editor asks for
                // IWindowsFormsEditorService, GetService below returns this designer, and its
                // ShowDialog opens the editor form.
                uiTypeEditor.EditValue(this, this, _control.Rules);
            }
        }

        internal void RemoveRules()
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                IComponentChangeService change = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                using (DesignerTransaction trans = host.CreateTransaction("RemoveRules"))
                {
                    // Snapshot of the current rules in a new list, so OnComponentChanged can
                    // receive an old value that differs from the collection cleared below.
                    List<C1.Win.RulesManager.IRule> oldRules = _control.Rules.Select(x => x).ToList<C1.Win.RulesManager.IRule>();
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(_control)["Rules"];
                    // Changing is raised before Clear and Changed after it, both inside the
                    // transaction. If anything throws before Commit, disposing the transaction
                    // cancels it.
                    change.OnComponentChanging(_control, pd);
                    _control.Rules.Clear();
                    change.OnComponentChanged(_control, pd, oldRules, _control.Rules);
                    trans.Commit();
                }
            }
        }

        private void AboutBox()
        {
            _control.ShowAboutBox();
        }

        #region IServiceProvider Members

        /// <summary>
        /// The editor service resolves to this designer. Any other service comes from the control's
        /// site, or is null when the control is not sited.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            ISite site = _control.Site;
            if (site != null)
            {
                return site.GetService(serviceType);
            }
            return null;
        }

        #endregion

        #region ITypeDescriptorContext Members

        /// <summary>
        /// Null when the control has no site.
        /// </summary>
        IContainer ITypeDescriptorContext.Container
        {
            get 
            {
                ISite site = _control.Site;
                if (site == null)
                {
                    return null;
                }
                else
                {
                    return site.Container;
                }
            }
        }

        object ITypeDescriptorContext.Instance
        {
            get { return _control; }
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return _pd; }
        }

        /// <summary>
        /// Returns true only when a change service exists and accepts the change. An
        /// InvalidOperationException is shown to the user and reported as false, which tells the
        /// editor the change cannot go ahead.
        /// </summary>
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            IComponentChangeService componentChangeService = (IComponentChangeService) GetService(typeof (IComponentChangeService));
            bool ret = false;
            if (componentChangeService != null)
            {
                try
                {
                    componentChangeService.OnComponentChanging(_control, _pd);
                    ret = true;
                }
                catch (InvalidOperationException ex)
                {
                    DisplayError(ex);
                }
            }
            return ret;
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {
            IComponentChangeService componentChangeService = (IComponentChangeService) GetService(typeof (IComponentChangeService));
            if (componentChangeService != null)
            {
                // Old and new values are passed as null, so listeners learn only that the "Rules"
                // property changed.
                componentChangeService.OnComponentChanged(_control, _pd, null, null);
            }
        }

        #endregion

        #region IWindowsFormsEditorService Members

        /// <summary>
        /// The drop-down members do nothing; only ShowDialog performs work through this service.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // Shows the editor's form modally and returns its result to the editor.
            return dialog.ShowDialog();
        }

        #endregion
    }
}
