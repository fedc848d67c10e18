using System;
using System.ComponentModel;
using System.Windows;
using C1.LiveLinq.Utils;

namespace C1.LiveLinq.Listeners
{
    /// <summary>
    /// Calls back when a dependency property of an element changes.
    /// </summary>
    internal static class BindingObserver
    {
        /// <summary>
        /// Calls <paramref name="onChanged"/> whenever the property <paramref name="propertyName"/> of <paramref name="element"/>
        /// changes, until the returned disposable is disposed; a property that is not a dependency property is never reported.
        /// </summary>
        internal static IDisposable Subscribe(DependencyObject element, string propertyName, Action onChanged)
        {
            var descriptor = DependencyPropertyDescriptor.FromName(propertyName, element.GetType(), element.GetType());
            if (descriptor == null)
                return Disposable.Empty;
            EventHandler handler = (s, e) => onChanged();
            descriptor.AddValueChanged(element, handler);
            return Disposable.Create(() => descriptor.RemoveValueChanged(element, handler));
        }
    }
}
