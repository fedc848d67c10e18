/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Core.DesignTools
{
    /// <summary>
    /// Interaction logic for EmptyEditorControl.xaml
    /// </summary>
    public partial class EmptyEditorControl : UserControl
    {
        public EmptyEditorControl()
        {
            // Builds the XAML-declared content, which the control otherwise lacks.
            this.InitializeComponent();
        }
    }
}
