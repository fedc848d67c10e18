using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing;

namespace C1.Design
{
    /// <summary>
    /// Edits a property of any type (such as a watermark or header of type object) as plain text in the property grid.
    /// </summary>
    public class UntypedStringEditor : PropertyValueEditor
    {
        public UntypedStringEditor()
        {
            var textBox = new FrameworkElementFactory(typeof(TextBox));
            textBox.SetBinding(TextBox.TextProperty, new Binding("StringValue") { Mode = BindingMode.TwoWay });
            InlineEditorTemplate = new DataTemplate { VisualTree = textBox };
        }
    }
}
