/*
 * Attaches design-time behaviour to two rich-text controls, the ribbon and the tool strip. The
 * assembly-level ProvideMetadata attribute names ProvideAttributeTable as the metadata source, and
 * its hook gives each control two features: an initializer that fills in default tools and a
 * context-menu provider that offers a reset. Controls are named by full type-name strings, so
 * these must match the runtime type names exactly.
 */
using System;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using C1.WPF.Core.DesignTools;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using C1.WPF.RichTextBox.Ribbon.DesignTools.Resources;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.RichTextBox.Ribbon.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.RichTextBox.Ribbon.DesignTools
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        /// <summary>
        /// Fills Builder with the feature attributes; each call pairs one type-name string with one
        /// FeatureAttribute, and both controls get an initializer and a matching reset menu.
        /// </summary>
        protected override void AttributeTableHook()
        {
            Builder.AddCustomAttributes("C1.WPF.RichTextBox.Ribbon.C1RichTextBoxRibbon", new Attribute[]
            {
                new FeatureAttribute(typeof(RichTextBoxRibbonInitializer))
            });
            Builder.AddCustomAttributes("C1.WPF.RichTextBox.Ribbon.C1RichTextBoxRibbon", new Attribute[]
            {
                new FeatureAttribute(typeof(RichTextBoxRibbonResetToolsContextMenuProvider))
            });
            
            // The tool strip gets its own initializer and menu provider, which read a separate
            // default tool list.
            Builder.AddCustomAttributes("C1.WPF.RichTextBox.Ribbon.C1RichTextBoxToolStrip", new Attribute[]
            {
                new FeatureAttribute(typeof(RichTextBoxToolStripInitializer))
            });
            Builder.AddCustomAttributes("C1.WPF.RichTextBox.Ribbon.C1RichTextBoxToolStrip", new Attribute[]
            {
                new FeatureAttribute(typeof(RichTextBoxToolStripResetToolsContextMenuProvider))
            });
        }
    }
}
