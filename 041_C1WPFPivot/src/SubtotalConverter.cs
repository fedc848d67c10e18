using System;
using System.Globalization;
using System.Windows.Data;
using C1.FlexPivot;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Shows a <see cref="Subtotal"/> by its name in <see cref="Resources.Resources.SubtotalFuncs"/>.
    /// </summary>
    public class SubtotalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The enum value indexes the list, so the list must follow Subtotal's order. A value
            // past its end throws.
            return value is Subtotal ? C1.WPF.Pivot.Resources.Resources.SubtotalFuncs.Split('|')[(int)value].Trim() : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = Array.IndexOf(C1.WPF.Pivot.Resources.Resources.SubtotalFuncs.Split('|'), value as string);
            // Unmatched text, compared exactly, leaves the source unchanged.
            return index < 0 ? (object)Binding.DoNothing : (Subtotal)index;
        }
    }
}
