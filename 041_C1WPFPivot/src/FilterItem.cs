using System.ComponentModel;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Represent an item used in <see cref="PivotFilter"/>, that has the key and associated value used in filtering.
    /// </summary>
    public class FilterItem :INotifyPropertyChanged
    {
        /// <summary>
        /// Set only in the constructor, so the key stays fixed for the item's lifetime.
        /// </summary>
        private string _key;
        private bool _value;
       
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterItem"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public FilterItem(string key, bool value)
        {
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// A value of type <see cref="string"/> that indicates the key of this instance.
        /// </value>
        public string Key
        {
            get
            {
                return _key;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// A value of type <see cref="bool"/> that indicates the value of this instance.
        /// </value>
        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The event is raised on every assignment, even when the new flag equals the
                // current one, so listeners may refresh without a change.
                _value = value;
                // With no subscribers the event field is null, and invoking it would throw.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
