using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace C1.Framework
{
    /// <summary>
    /// Represents a type converter that converts C1Icon 
    /// class to other representations.
    /// </summary>
    public class C1IconConverter : ExpandableObjectConverter
    {
        #region skipping

        /// <summary>
        /// Determines whether standard value is supported.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A value indicating whether standard value is supported.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Determines whether standard value is exclusive.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A value indicating whether standard value is exclusive.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this validator is designed for.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A collection of standard values for the data type this validator is designed for.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Without a context the list is not offered, so the designer shows it only in
            // property-grid use.
            return context != null
                ? new TypeConverter.StandardValuesCollection(new List<string>() { "C1BitmapIcon", "C1FontIcon", "C1PathIcon", C1.Win.Design.DesignStrings.None })
                : base.GetStandardValues(context);
        }

        #endregion

        #region CanConvert

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">The source type.</param>
        /// <returns>
        /// <see langword="true"/> if this converter can perform the conversion; otherwise <see langword="false"/>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>
        /// <see langword="true"/> if this converter can perform the conversion; otherwise <see langword="false"/>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }
        #endregion

        #region Converting

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (context != null)
            {
                // Names match the standard values list; any other text, including the None entry,
                // gives null, clearing the property.
                switch ((string)value)
                {
                    case "C1BitmapIcon":
                        // New icons start at 16x16.
                        return new C1BitmapIcon { Size = new Size(16, 16) };
                    case "C1FontIcon":
                        return new C1FontIcon { Size = new Size(16, 16) };
                    case "C1PathIcon":
                        return new C1PathIcon { Size = new Size(16, 16) };
                    default:
                        return null;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>A converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                return C1.Win.Design.DesignStrings.None;

            var icon = value as C1Icon;
            if (icon != null)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // A short constructor form is emitted only when the icon has no padding and
                    // its other properties are at the values the constructor leaves, so nothing is
                    // lost in generated code.
                    if (icon.Padding.IsEmpty)
                    {
                        var fontIcon = value as C1FontIcon;
                        if (fontIcon != null)
                        {
                            return new InstanceDescriptor(typeof(C1FontIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(string), typeof(Font) }),
                                new object[] { fontIcon.Key, fontIcon.Size, fontIcon.Color, fontIcon.Text, fontIcon.Font }, true);
                        }

                        var bitmapIcon = value as C1BitmapIcon;
                        if (bitmapIcon != null && bitmapIcon.ShowAsMonochrome == ShowAsMonochrome.Auto && bitmapIcon.Stretch == Stretch.Fill)
                        {
                            // With no Source the icon is described by its image list and index
                            // instead.
                            if (bitmapIcon.Source != null)
                                return new InstanceDescriptor(typeof(C1BitmapIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(Image) }),
                                    new object[] { bitmapIcon.Key, bitmapIcon.Size, bitmapIcon.Color, bitmapIcon.Source }, true);
                            else
                                return new InstanceDescriptor(typeof(C1BitmapIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(object), typeof(int) }),
                                    new object[] { bitmapIcon.Key, bitmapIcon.Size, bitmapIcon.Color, bitmapIcon.ImageList, bitmapIcon.ImageIndex }, true);
                        }

                        var pathIcon = value as C1PathIcon;
                        if (pathIcon != null)
                        {
                            // Path icons use the short constructor only with an empty ViewBox,
                            // zero stroke and smoothing on.
                            if (pathIcon.ViewBox.IsEmpty && pathIcon.StrokeThickness == 0 && pathIcon.AllowSmoothing)
                            {
                                return new InstanceDescriptor(typeof(C1PathIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(string) }),
                                    new object[] { pathIcon.Key, pathIcon.Size, pathIcon.Color, pathIcon.Data }, true);
                            }
                        }
                    }
                }

                // All other cases, including string output and icons needing full property
                // serialization, yield the type name, which ConvertFrom accepts back.
                return value.GetType().Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
