/*
 * Lets Thickness values be stored as text and as designer code. ConvertFrom parses one, two or
 * four list-separated integers into a Thickness, and ConvertTo writes the shortest of those forms,
 * so a value round-trips through text. Theme uses this pair with the invariant culture when it
 * saves and loads style properties. ConvertTo can also produce an InstanceDescriptor that names
 * the four-int constructor. CreateInstance and GetProperties let a property grid edit the four
 * sides as separate sub-properties and then rebuild the struct. _propNames fixes the side order
 * that all of these share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;

namespace C1.Framework
{
	/// <summary>
	/// Converts a <see cref="Thickness"/> to other data types and vice versa.
	/// </summary>
    public class ThicknessConverter : TypeConverter
    {
        #region Non-public
        /// <summary>
        /// The order matches the Thickness(left, top, right, bottom) constructor, so values read in
        /// this order can be passed straight to it.
        /// </summary>
        private static string[] _propNames = new string[] { "Left", "Top", "Right", "Bottom" };

        /// <summary>
        /// This helper method is used by the type converters. Given an instance
        /// of a Thickness, a set of property names, this will use reflection to
        /// create an array of property values.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parmNames"></param>
        /// <returns></returns>
        internal static object[] GetParametersWithReflection(object value, params string[] parmNames)
        {
            // Reads each named public property in turn. If any one name is missing, the whole
            // result is null, so the caller falls back instead of building a partial argument
            // list.
            Type t = value.GetType();
            object[] parms = new object[parmNames.Length];

            for (int i = 0; i < parmNames.Length; i++)
            {
                PropertyInfo propInfo = t.GetProperty(parmNames[i]);

                if (propInfo == null)
                {
                    return null;
                }

                parms[i] = propInfo.GetValue(value, null);
            }

            return parms;
        }

        #endregion Non-public

        /// <summary>
		/// Returns whether this converter can convert an object of one type to <see cref="Thickness"/>.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns whether this converter can convert <see cref="Thickness"/> to another type.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts an object to <see cref="Thickness"/>.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value as string;
            if (str != null)
            {
                str = str.Trim();
            }
            
            // Null, non-string or blank input goes to the base converter rather than being parsed
            // here.
            if ((str == null) || (str.Length == 0))
            {
                return base.ConvertFrom(context, culture, value);
            }

            if (culture == null)
            {
                culture = CultureInfo.InvariantCulture;
            }

            // Splits on only the first character of the culture's list separator. In the invariant
            // culture, "3, 5" becomes "3" and " 5". The leading space comes from the
            // separator-plus-space form that ConvertTo writes, and it is left for the int
            // converter to handle.
            string[] parts = str.Split(culture.TextInfo.ListSeparator[0]);
            int[] actualParts = new int[parts.Length];

            // convert each part to int
            TypeConverter lengthConverter = TypeDescriptor.GetConverter(typeof(int));
            // A part that the int converter cannot parse throws here, before the number of parts
            // is checked.
            for (int i = 0; i < actualParts.Length; i++)
            {
                actualParts[i] = (int) lengthConverter.ConvertFromString(context, culture, parts[i]);
            }

            // The number of parts picks the constructor. For example, "3, 5" gives 3 for left and
            // right and 5 for top and bottom. Three parts, or more than four, throw an
            // ArgumentException.
            switch (actualParts.Length)
            {
                case 1:
                    return new Thickness(actualParts[0]);
                case 2:
                    return new Thickness(actualParts[0], actualParts[1]);
                case 4:
                    return new Thickness(actualParts[0], actualParts[1], actualParts[2], actualParts[3]);
                default:
                    throw new ArgumentException("Cannot parse string value into Thickness.");
            }
        }

        /// <summary>
        /// Converts a <see cref="Thickness"/> to another type.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("Missing destinationType.");
            }
            // This branch fills the constructor arguments by reflecting over the four side
            // properties of the value passed in. If that yields null, control falls through to the
            // typed branch and then to the base converter.
            if (destinationType == typeof(InstanceDescriptor))
            {
                Type[] ctorTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                ConstructorInfo ctor;
                object[] args;

                ctor = typeof(Thickness).GetConstructor(ctorTypes);
                if (ctor != null)
                {
                    args = GetParametersWithReflection(value, _propNames);

                    if (args != null)
                    {
                        return new InstanceDescriptor(ctor, args);
                    }
                }
            }

            if (value is Thickness)
            {
                Thickness t = (Thickness) value;

                // Writes the shortest form that ConvertFrom accepts back. Thickness(2, 2, 2, 2)
                // gives "2", Thickness(2, 4, 2, 4) gives "2, 4", and Thickness(1, 2, 3, 4) gives
                // all four values, joined with the list separator plus a space.
                if (destinationType == typeof(string))
                {
                    TypeConverter lengthConverter = TypeDescriptor.GetConverter(typeof(int));

                    // Falls back to the invariant culture, the same default ConvertFrom uses for a
                    // null culture, so the text reads back the same way.
                    if (culture == null)
                    {
                        culture = CultureInfo.InvariantCulture;
                    }

                    string separator = culture.TextInfo.ListSeparator + " ";
                    string[] strProps;
                    if (t.Left == t.Right && t.Left == t.Top && t.Left == t.Bottom)
                    {
                        strProps = new string[1] { lengthConverter.ConvertToString(context, culture, t.Left) };
                    }
                    else if (t.Left == t.Right && t.Top == t.Bottom)
                    {
                        strProps = new string[2] { lengthConverter.ConvertToString(context, culture, t.Left),
										            lengthConverter.ConvertToString(context, culture, t.Top) };
                    }
                    else
                    {
                        strProps = new string[4] { lengthConverter.ConvertToString(context, culture, t.Left),
										            lengthConverter.ConvertToString(context, culture, t.Top),
										            lengthConverter.ConvertToString(context, culture, t.Right),
										            lengthConverter.ConvertToString(context, culture, t.Bottom) };
                    }

                    return String.Join(separator, strProps);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Type[] ctorTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                    ConstructorInfo ctor;
                    object[] args;

                    ctor = typeof(Thickness).GetConstructor(ctorTypes);

                    if (ctor != null)
                    {
                        args = new object[] { t.Left, t.Top, t.Right, t.Bottom };
                        return new InstanceDescriptor(ctor, args);
                    }
                }
            }            

            // try default
            return base.ConvertTo(context, culture, value, destinationType);

        }

        /// <summary>
        /// Overriden. Creates a <see cref="Thickness"/> from a dictionary of property-value pairs.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Returns null instead of throwing when the dictionary is null or when any of Left,
            // Top, Right and Bottom is absent or is not a boxed int.
            if (propertyValues == null)
            {
                return null;
            }

            object[] values = new object[_propNames.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = propertyValues[_propNames[i]];
                if (values[i] == null || !(values[i] is int))
                {
                    return null;
                }
            }

            return new Thickness((int)values[0], (int)values[1], (int)values[2], (int)values[3]);

        }

        /// <summary>
        /// Overriden. Indicates this type supports changing values using <see cref="CreateInstance"/>.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true tells a property grid to rebuild the whole struct through
            // CreateInstance after a sub-property edit, instead of setting the side on a copy.
            return true;
        }

        /// <summary>
        /// Overriden. Gets the set of properties for a <see cref="Thickness"/>.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sorting by _propNames lists the sides as Left, Top, Right, Bottom rather than in
            // alphabetical order.
            return TypeDescriptor.GetProperties(typeof(Thickness), attributes).Sort(_propNames);
        }

        /// <summary>
        /// Overriden. Indicates this object supports properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
