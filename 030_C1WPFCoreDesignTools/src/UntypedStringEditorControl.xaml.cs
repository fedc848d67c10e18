/*
 * WPF user control code-behind with no state or behaviour beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Core.DesignTools
{
    /// <summary>
    /// Interaction logic for UntypedStringEditorControl.xaml
    /// </summary>
    public partial class UntypedStringEditorControl : UserControl
    {
        public UntypedStringEditorControl()
        {
            // Creates the markup's elements; skipping it leaves the control empty.
            this.InitializeComponent();
        }
    }
}
