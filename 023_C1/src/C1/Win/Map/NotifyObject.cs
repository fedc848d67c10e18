using C1.FlexMap;

namespace C1.Win.Map
{
    /// <summary>
    /// Provides a base class for any object requiring a notification when some of its properties/fields were changed.
    /// </summary>
    /// <remarks>
    /// This class implements <see cref="FlexMap.INotifier"/> and <see cref="FlexMap.INotify"/>.
    /// </remarks>
    public abstract class NotifyObject : INotify, INotifier
    {
        /// <summary>
        /// The single listener that receives changes; setting a new one replaces the old one.
        /// </summary>
        private INotify _notify;

        void INotifier.SetNotify(INotify notify)
        {
            SetNotify(notify);
        }

        internal void SetNotify(INotify notify)
        {
            _notify = notify;
        }

        void INotify.NotifyChanges()
        {
            NotifyChanges();
        }

        /// <summary>
        /// Provides derived classes an opportunity to react for changes in some of their fields or properties.
        /// </summary>
        protected virtual void NotifyChanges()
        {
            // Before SetNotify has been called, a change raises no notification.
            if (_notify != null)
            {
                _notify.NotifyChanges();
            }
        }
    }
}
