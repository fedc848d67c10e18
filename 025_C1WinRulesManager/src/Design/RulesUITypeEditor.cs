/*
 * Collection editor for rules that ignores the requested type and always creates a Rule, filling
 * in its style and gradient settings.
 */
using System;
using System.ComponentModel.Design;
using SmartAssembly.Attributes;
using System.Reflection;

namespace C1.Win.RulesManager.Design
{
    [DoNotObfuscateType, Obfuscation(Exclude = true, ApplyToMembers = true)]
    class RulesUITypeEditor : CollectionEditor
    {
        public RulesUITypeEditor(Type type)
            : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            Rule rule = new Rule();
            // Nested objects are created up front so that the property grid can edit the style and
            // gradient of a new rule directly.
            rule.Style = new ItemStyle();
            rule.Style.Gradient = new GradientSettings();
            return rule;
        }
    }
}
