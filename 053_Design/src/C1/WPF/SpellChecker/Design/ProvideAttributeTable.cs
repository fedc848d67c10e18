/*
 * Designer metadata provider, registered through the assembly-level ProvideMetadata attribute,
 * whose hook passes C1SpellDialog to the base NoBrowsable helper.
 */
using System.Windows;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.SpellChecker.Design.ProvideAttributeTable))]

namespace C1.WPF.SpellChecker.Design
{
    /// <summary>
    /// ProvideAttributeTable
    /// </summary>
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            NoBrowsable("C1SpellDialog", null);
        }
    }
}
