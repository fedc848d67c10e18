/*
 * Code-behind for a dialog that edits one string. The text box starts with the given value, and OK
 * closes the dialog with DialogResult set to true.
 */
namespace C1.Scaffolder.UI
{
    public partial class PromptDialog
    {
        public PromptDialog(string currentValue)
        {
            InitializeComponent();

            this.txtAnswer.Text = currentValue;
        }

        public string EditedValue
        {
            get
            {
                return this.txtAnswer.Text;
            }
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
