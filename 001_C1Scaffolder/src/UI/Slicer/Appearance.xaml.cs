/*
 * Code-behind for the slicer appearance view: after the components load, unchecking the
 * show-header box clears the header text.
 */
using C1.Scaffolder.UI.FlexChart;
using System.Windows;

namespace C1.Scaffolder.UI.Slicer
{
    public partial class Appearance
    {
        public Appearance()
        {
            this.InitializeComponent();
            this.chbShowHeader.Unchecked += this.ChbShowHeader_Unchecked;
        }

        void ChbShowHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            this.ContentHeader.Text = null;
        }
    }
}
