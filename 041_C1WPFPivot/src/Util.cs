using System;
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Helpers of the pivot controls.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// The background of a text box whose text is not valid.
        /// </summary>
        internal static readonly Brush ErrorBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xc0, 0xc0));

        /// <summary>
        /// The values of an enum type, in declaration order.
        /// </summary>
        internal static IEnumerable GetEnumValues(Type enumType)
        {
            return Enum.GetValues(enumType);
        }

        /// <summary>
        /// The type code of a type; a nullable type gives its underlying type's code.
        /// </summary>
        internal static TypeCode GetTypeCode(Type type)
        {
            return Type.GetTypeCode(Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// The element itself or its nearest visual (or logical) ancestor of type <typeparamref name="T"/>; null when none.
        /// </summary>
        internal static T FindAncestorOrSelf<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }
}
