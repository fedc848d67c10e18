/*
 * Registers a design-time attribute table through the assembly-level ProvideMetadata attribute.
 * Its hook names the main control and its template parts, then attaches designer attributes to
 * properties, each identified by type name and property name.
 */
using System;
using System.ComponentModel;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.RichTextBox.Design.ProvideAttributeTable))]

namespace C1.WPF.RichTextBox.Design
{

    /// <summary>
    /// Describes the extended attributes for the control <see cref="C1.WPF.RichTextBox.C1RichTextBox"/>.
    /// </summary>
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            Main("C1RichTextBox");
            Part("C1PagesPanel");
            Part("C1RichTextPresenter");
            Part("ScrollPresenter");
            // DesignerSerializationVisibilityAttribute.Hidden tells the designer not to write this
            // property's value into generated markup or code.
            AddCustomAttributes("C1Document", "FragmentRange", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1TextRange", "Fragment", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1TextRange", "Html", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1RichTextBox", "Selection", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1RichTextBox", "HtmlFilter", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1RichTextBox", "Painters", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });
            AddCustomAttributes("C1TextElement", "Style", new Attribute[] { DesignerSerializationVisibilityAttribute.Hidden });  
            // Painters gets a second call, so it carries both attributes: it is not serialized,
            // and BrowsableAttribute.No also keeps it out of the property grid.
            AddCustomAttributes("C1RichTextBox", "Painters", new Attribute[] {BrowsableAttribute.No});
        }
    }
}

enum HostType
{
    Expression,
    VisualStudio
}
