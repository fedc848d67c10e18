using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Shows an element for true and collapses it otherwise.
    /// </summary>
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-bool and false values collapse the element, so no layout space is kept.
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both give false.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
