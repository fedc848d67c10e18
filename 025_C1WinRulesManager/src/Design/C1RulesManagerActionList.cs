/*
 * Supplies the designer smart-tag panel for the rules manager: two items grouped under "Rules" and
 * an about-box item. Each item names a private method of this class by string, and the designer
 * action framework invokes that method, which forwards to the designer or the control. The item
 * collection is built on the first request and reused after that.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using SmartAssembly.Attributes;
using System.Reflection;
using C1.Win.RulesManager.Localization;

namespace C1.Win.RulesManager.Design
{
    [DoNotObfuscateType, Obfuscation(Exclude = true, ApplyToMembers = true)]
    class C1RulesManagerActionList : DesignerActionList
    {
        DesignerActionUIService _designerActionUIservice;
        C1RulesManagerDesigner _designer;
        C1RulesManager _control;
        /// <summary>
        /// Null until the first GetSortedActionItems call; the same collection is then returned on
        /// every later call.
        /// </summary>
        DesignerActionItemCollection _actions;

        public C1RulesManagerActionList(C1RulesManagerDesigner designer)
            : base(designer.Component)
        {
            _designer = designer;
            _control = designer.Component as C1RulesManager;
            _designerActionUIservice = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (_actions == null)
            { 
                _actions = new DesignerActionItemCollection();
                // The method name strings must match the private method names below exactly,
                // because DesignerActionMethodItem finds the method by that name; renaming only
                // one side breaks the item.
                _actions.Add(new DesignerActionMethodItem(this, "EditRules",
                    DesignStrings.EditRules, "Rules"));
                _actions.Add(new DesignerActionMethodItem(this, "RemoveRules",
                    DesignStrings.RemoveRules, "Rules"));
                // Has no category, so it sits apart from the "Rules" group; the caption uses the
                // control's runtime type name.
                _actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox",
                    C1RulesManagerDesigner.GetAboutVerbCaption(_control.GetType().Name)));
            }
            return _actions;
        }

        private void ShowAboutBox()
        {
            _control.ShowAboutBox();
        }

        private void EditRules()
        {
            _designer.EditRules();
        }

        private void RemoveRules()
        {
            _designer.RemoveRules();
        }
    }
}
