namespace C1.Scaffolder.UI.Input
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TimeEditor.xaml
    /// </summary>
    public partial class TimeEditor : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeEditor"/> class.
        /// </summary>
        public TimeEditor()
        {
            InitializeComponent();
            // The combo boxes bind to Value.Hour, Value.Minute and Value.Second, so their data
            // context must be this control.
            this.valueHolder.DataContext = this;
        }

        /// <summary>
        /// Gets or sets Value of the editor
        /// </summary>
        public DateTime Value
        {
            get { return (DateTime)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The dependency property for Value (binding supported)
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime), typeof(TimeEditor));

        private void ValueHolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes raised while the combo boxes are filled and bound during
            // loading, so Value is not overwritten before the control is shown.
            if (!this.IsLoaded)
            {
                return;
            }

            // Keeps the date part of Value and replaces only the time. For example, a Value on
            // some day at 10:00:00 with minute 30 chosen becomes that day at 10:30:00.
            var value = this.Value;
            // An empty combo box counts as zero.
            var hour = this.cmbHour.SelectedValue == null ? 0 : (int)this.cmbHour.SelectedValue;
            var minute = this.cmbMinute.SelectedValue == null ? 0 : (int)this.cmbMinute.SelectedValue;
            var second = this.cmbSecond.SelectedValue == null ? 0 : (int)this.cmbSecond.SelectedValue;
            this.Value = new DateTime(value.Year, value.Month, value.Day, hour, minute, second);
        }
    }
}
