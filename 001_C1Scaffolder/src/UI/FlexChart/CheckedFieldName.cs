using System.ComponentModel;

namespace C1.Scaffolder.UI.FlexChart
{
    /// <summary>
    /// A field name with the check box that says whether the chart binds to it.
    /// </summary>
    internal class CheckedFieldName : INotifyPropertyChanged
    {
        bool _isChecked;

        public CheckedFieldName(string fieldName, bool isChecked)
        {
            FieldName = fieldName;
            _isChecked = isChecked;
        }

        public string FieldName { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
