namespace C1.Scaffolder.UI.Input
{
    using C1.Scaffolder.Models.Input;
    using C1.Web.Mvc;

    using System.Windows.Controls;

    /// <summary>
    /// A user control for specifying value binding information.
    /// </summary>
    public partial class ValueBinding : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueBinding"/> class.
        /// </summary>
        public ValueBinding()
        {
            this.InitializeComponent();
            this.cbbModelType.SelectionChanged += this.CbbModelType_SelectionChanged;
        }

        /// <summary>
        /// Keeps the typed value path when the new model type has a property of that exact name,
        /// and clears it otherwise.
        /// </summary>
        private void CbbModelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool resetValuePath = true;
            FormInputOptionsModel model = this.DataContext as FormInputOptionsModel;
            InputValueBinding binding = null;
            if (model != null && model.Input != null)
            {
                binding = model.Input.ValueBinding;
                if (binding != null)
                {
                    string text = this.cbbValuePath.Text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // try to updating value path if it's compatible with the new type
                        foreach (PropertyDescription property in binding.ModelType.Properties)
                        {
                            // Name matching is case-sensitive.
                            if (property.Name.Equals(text))
                            {
                                binding.ValuePath = text;
                                resetValuePath = false; // no need to reset
                            }
                        }
                    }
                }
            }

            // Clears both the selection and the free text, because the combo box is editable and
            // can hold text that matches no item.
            if (resetValuePath)
            {
                this.cbbValuePath.SelectedIndex = -1;
                this.cbbValuePath.Text = string.Empty;
            }
        }
    }
}
