// Stand-in for the designer API's property editing part (Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing).
using System.Windows;

namespace Microsoft.VisualStudio.DesignTools.Extensibility.PropertyEditing
{
    /// <summary>An editor the property grid shows inline for a property's value.</summary>
    public class PropertyValueEditor
    {
        // Kept as object, so a host without WPF can still load the editor types an attribute table names.
        private object _inlineEditorTemplate;

        public PropertyValueEditor()
        {
        }

        public PropertyValueEditor(DataTemplate inlineEditorTemplate) { InlineEditorTemplate = inlineEditorTemplate; }

        public DataTemplate InlineEditorTemplate
        {
            get { return (DataTemplate)_inlineEditorTemplate; }
            set { _inlineEditorTemplate = value; }
        }
    }
}
