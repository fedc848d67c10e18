using System;
using System.Windows;
using System.Windows.Media;

namespace C1.Data.Util
{
    /// <summary>
    /// Visual tree helpers of the control handlers.
    /// </summary>
    internal static class ControlUtil
    {
        /// <summary>
        /// An element is alive while it is loaded (in a shown tree).
        /// </summary>
        internal static bool IsAlive(FrameworkElement element)
        {
            return element != null && element.IsLoaded;
        }

        /// <summary>
        /// The first descendant of <paramref name="ancestor"/> of type <typeparamref name="T"/> that
        /// <paramref name="predicate"/> (when given) accepts, searched depth first; null when none.
        /// </summary>
        internal static T FindDescedant<T>(DependencyObject ancestor, Func<T, bool> predicate) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(ancestor);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(ancestor, i);
                var t = child as T;
                if (t != null && (predicate == null || predicate(t)))
                    return t;
                t = FindDescedant(child, predicate);
                if (t != null)
                    return t;
            }
            return null;
        }
    }
}
