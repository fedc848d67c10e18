namespace C1.Win.RulesManager.Model
{
    using C1.Win.RulesManager.Localization;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Base class to implement <see cref="INotifyPropertyChanged"/> interface.
    /// </summary>
    public abstract class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [C1Description("BaseNotifyPropertyChanged.PropertyChanged", "Occurs when a property value changes.")]
        public event PropertyChangedEventHandler PropertyChanged;

        #region ** Protected helper methods

        /// <summary>
        /// Sets the value of a property and triggers PropertyChanged event if necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="prop">Current field (property backing field) value reference.</param>
        /// <param name="value">New value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Whether the property value has been changed.</returns>
        protected virtual bool SetProperty<T>(ref T prop, T value, [CallerMemberName] string propertyName = "")
        {
            // Static Equals accepts null on either side; an equal value raises nothing and leaves
            // subscriptions as they are.
            if (!Equals(prop, value))
            {
                // The old value must be detached before the field is overwritten, or its changes
                // would keep being forwarded after it is replaced.
                DetachNotification(prop as INotifyPropertyChanged);
                prop = value;
                AttachNotification(prop as INotifyPropertyChanged);

                // Raised after the assignment so handlers read the new value.
                OnPropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="args">PropertyChanged event arguments.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        #endregion

        #region ** Helper methods

        /// <summary>
        /// Begins listening for the changing event of the property.
        /// </summary>
        /// <param name="prop">Property.</param>
        private void AttachNotification(INotifyPropertyChanged prop)
        {
            if (prop != null)
            {
                // Each call adds one subscription, so a child held by two properties forwards each
                // change twice.
                prop.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// Detaches from listening to the changing event of the property.
        /// </summary>
        /// <param name="prop">Property.</param>
        internal void DetachNotification(INotifyPropertyChanged prop)
        {
            if (prop != null)
            {
                // Removing a handler that was never added does nothing.
                prop.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Listens for the changing event of the attached property.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">PropertyChanged event arguments.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Forwards the child's notice unchanged: the sender is the child and the name is the
            // child's own property, not the property of this object that holds it.
            PropertyChanged?.Invoke(sender, args);
        }

        #endregion
    }
}
