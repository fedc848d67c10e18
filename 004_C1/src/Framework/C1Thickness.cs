/*
 * Holds four integer side widths (left, top, right, bottom) as a value type. Helpers grow or
 * shrink rectangles by those sides, with mirrored variants for right-to-left layout, and implicit
 * conversions link it to int and WinForms Padding. ThicknessConverter writes the shortest one-,
 * two- or four-number list and parses such lists back. It also supplies an InstanceDescriptor for
 * designer code and rebuilds instances from property-grid values. The order left, top, right,
 * bottom is shared by the constructor, the string format, the reflection lookup and the property
 * sort.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace C1.Framework
{
	[TypeConverter(typeof(ThicknessConverter))]
	public struct Thickness
    {
		private int _left;
		private int _top;
		private int _right;
		private int _bottom;
		/// <summary>
		/// Never assigned, so Empty is zero on every side.
		/// </summary>
		private static Thickness _empty;

		public Thickness(int left, int top, int right, int bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		public Thickness(int leftRight, int topBottom)
			: this(leftRight, topBottom, leftRight, topBottom)
		{
		}

		public Thickness(int width)
			: this(width, width, width, width)
		{
		}

		public static Thickness Empty
		{
			get
			{
				return _empty;
			}
		}

		[DefaultValue(0)]
		public int Left
		{
			get
			{
				return _left;
			}
			set
			{
				_left = value;
			}
		}

		[DefaultValue(0)]
		public int Top
		{
			get
			{
				return _top;
			}
			set
			{
				_top = value;
			}
		}

		[DefaultValue(0)]
		public int Right
		{
			get
			{
				return _right;
			}
			set
			{
				_right = value;
			}
		}

		[DefaultValue(0)]
		public int Bottom
		{
			get
			{
				return _bottom;
			}
			set
			{
				_bottom = value;
			}
		}

		[Browsable(false)]
		public bool IsEmpty
		{
			get
			{
				// Negative sides count as empty too: (-1, 0, -2, 0) reports true, while any single
				// positive side makes it false.
				return (((_left <= 0) && (_right <= 0)) && ((_top <= 0) && (_bottom <= 0)));
			}
		}

		[Browsable(false)]
		public int Height
		{
			get
			{
				return (_top + _bottom);
			}
		}

		[Browsable(false)]
		public int Width
		{
			get
			{
				return (_left + _right);
			}
		}

		public Thickness Inflate(int width, int height)
		{
			// Adds width to both horizontal sides and height to both vertical ones: (1, 2, 3,
			// 4).Inflate(1, 2) gives (2, 4, 4, 6), and negative arguments shrink.
			return new Thickness(_left + width, _top + height, _right + width, _bottom + height);
		}

		public Thickness Inflate(int size)
		{
			return Inflate(size, size);
		}

		public Rectangle Inflate(Rectangle r)
		{
			// Moves the origin out by left and top and grows each axis by both of its sides: (10,
			// 10, 100, 50) with (1, 2, 3, 4) becomes (9, 8, 104, 56).
			r.X -= _left;
			r.Y -= _top;
			r.Width += _left + _right;
			r.Height += _top + _bottom;
			return r;
		}

		public Rectangle InflateRtl(Rectangle r)  
		{
			// For right-to-left layout the right side leads, so X moves by _right while the size
			// grows exactly as in Inflate.
			r.X -= _right;
			r.Y -= _top;
			r.Width += _left + _right;
			r.Height += _top + _bottom;
			return r;
		}

		public Rectangle Deflate(Rectangle r)
		{
			// Reverses Inflate: (9, 8, 104, 56) deflated by (1, 2, 3, 4) returns (10, 10, 100,
			// 50); sides wider than the rectangle leave a negative size.
			r.X += _left;
			r.Y += _top;
			r.Width -= _left + _right;
			r.Height -= _top + _bottom;
			return r;
		}

		public Rectangle DeflateRtl(Rectangle r)
		{
			r.X += _right;
			r.Y += _top;
			r.Width -= _left + _right;
			r.Height -= _top + _bottom;
			return r;
		}

		public Thickness SwapLeftRight()
		{
			// Exchanges only the horizontal sides: (1, 2, 3, 4) becomes (3, 2, 1, 4).
			return new Thickness(_right, _top, _left, _bottom);
		}

		//----	overrides and operators

		public static implicit operator Thickness(int width)
        {
            // An integer widens to the same width on every side, so 5 becomes (5, 5, 5, 5).
            return new Thickness(width);
        }
        public static implicit operator System.Windows.Forms.Padding(Thickness thickness)
        {
            return new System.Windows.Forms.Padding(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }

        public static implicit operator Thickness(System.Windows.Forms.Padding padding)
        {
            return new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
        }

		public override int GetHashCode()
		{
			// Shifts top, right and bottom by 13, 26 and 7 bits, ORs in the opposite right shift
			// and XORs all with left, so equal values hash alike and one number on different sides
			// lands in different bits.
			return (((_left ^ ((_top << 13) | (_top >> 19))) ^ ((_right << 26) | (_right >> 6))) ^ ((_bottom << 7) | (_bottom >> 0x19)));
		}

		public override bool Equals(object obj)
		{
			// Only a boxed Thickness can match; null, a boxed Padding or any other type returns
			// false.
			if (obj is Thickness)
			{
				var thickness = (Thickness)obj;
				return ((((thickness.Left == _left) && (thickness.Top == _top)) && (thickness.Right == _right)) && (thickness.Bottom == _bottom));
			}
			return false;
		}

		public static bool operator ==(Thickness t1, Thickness t2)
		{
			return t1.Equals(t2);
		}

		public static bool operator !=(Thickness t1, Thickness t2)
		{
			return !t1.Equals(t2);
		}

		public override string ToString()
		{
			// Always uses the invariant culture, whose list separator is a comma, so the text is
			// the same on every machine.
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			string separator = invariantCulture.TextInfo.ListSeparator + " ";
			string[] strArray;
			// Picks the shortest form the converter reads back: (5, 5, 5, 5) gives "5", (1, 2, 1,
			// 2) gives "1, 2", and (1, 2, 3, 4) lists all four.
			if ((_left == _right) && (_left == _top) && (_left == _bottom))
			{
				strArray = new string[] { _left.ToString(invariantCulture) };
			}
			else if ((_left == _right) && (_top == _bottom))
			{
				strArray = new[] { _left.ToString(invariantCulture), _top.ToString(invariantCulture) };
			}
			else
			{
				strArray = new[] { _left.ToString(invariantCulture), _top.ToString(invariantCulture), _right.ToString(invariantCulture), _bottom.ToString(invariantCulture) };
			}
			return string.Join(separator, strArray);
		}
    } // struct Thickness

	/// <summary>
	/// TypeConverter class that converts C1.Framework.Thickness objects to and from other types.
	/// </summary>
	/// <remarks>
	/// Thickness conversion has the following behaviors:
	/// 1) Converting a Thickness to an InstanceDescriptor (for serialization), and converting back.
	/// 2) Converting to a string.
	/// 3) Converting a string in either of the following formats:
	///    a) "left, top, right, bottom" e.g. "1, 2, 3, 4"
	///    b) "leftRight, topBottom" e.g. "1, 2" -> left = 1, top = 2, right = 1, bottom = 2
	///	   c) "allSides" e.g. "10" -> left = 10, top = 10, right = 10, bottom = 10
	/// </remarks>
	public class ThicknessConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert from a given source type.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(string) || base.CanConvertFrom(context, sourceType));
		}

		/// <summary>
		/// Returns whether this converter can convert to a given destination type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (destinationType == typeof(InstanceDescriptor) ||
				base.CanConvertTo(context, destinationType));
		}

		/// <summary>
		/// Converts a given object to a C1.Framework.Thickness object.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string str = value as string;
			if (str != null)
				str = str.Trim();
			// Null, non-string and blank input go to the base converter instead of parsing to a
			// zero thickness.
			if (str == null || str.Length == 0)
				return base.ConvertFrom(context, culture, value);

			if (culture == null)
				culture = CultureInfo.InvariantCulture;

			// Splits on the first character of the list separator only; "1, 2" yields "1" and "
			// 2", each read by the int converter with the same culture, which throws on a part
			// that is not a number.
			var values = str.Split(culture.TextInfo.ListSeparator[0]);
			var valuesInt = new int[values.Length];

			var tc = TypeDescriptor.GetConverter(typeof(int));

			for (int i = 0; i < valuesInt.Length; i++)
			{
				valuesInt[i] = (int)tc.ConvertFromString(context, culture, values[i]);
			}
			// Three parts or more than four are rejected; "1, 2" becomes left 1, top 2, right 1,
			// bottom 2.
			switch (valuesInt.Length)
			{
				case 1:
					// Same size on all sides
					return new Thickness(valuesInt[0]);
				case 2:
					return new Thickness(valuesInt[0], valuesInt[1]);
				case 4:
					return new Thickness(valuesInt[0], valuesInt[1], valuesInt[2], valuesInt[3]);
				default:
					throw new ArgumentException("Cannot parse string value into Thickness.");
			}
		}

		/// <summary>
		/// Converts a given value object to the specified type.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("Missing destinationType.");

			// First reads Left, Top, Right and Bottom by reflection in constructor order; if a
			// property is missing, control falls through to the typed path below.
			if (destinationType == typeof(InstanceDescriptor))
			{
				var propTypes = new Type[] {typeof(int), typeof(int), typeof(int), typeof(int)};
				var cInfo = typeof(Thickness).GetConstructor(propTypes);
				if (cInfo != null)
				{
					object[] pv = GetParametersWithReflection(value, _propNames);
					if (pv != null)
						return new InstanceDescriptor(cInfo, pv);
				}
			}

			if (value is Thickness)
			{
				var t = (Thickness)value;

				if (destinationType == typeof(string))
				{
					var tc = TypeDescriptor.GetConverter(typeof(int));

					if (culture == null)
						culture = CultureInfo.InvariantCulture;

					// Unlike ToString this uses the caller's culture for separator and numbers, so
					// the text varies by culture unless none is given.
					string separator = culture.TextInfo.ListSeparator + " ";
					string[] strArray;
					// Convert Thickness values to strings
					if ((t.Left == t.Right) && (t.Left == t.Top) && (t.Left == t.Bottom))
					{
						// Same length on all sides
						strArray = new string[] { tc.ConvertToString(context, culture, t.Left) };
					}
					else if ((t.Left == t.Right) && (t.Top == t.Bottom))
					{
						strArray = new[] { tc.ConvertToString(context, culture, t.Left), tc.ConvertToString(context, culture, t.Top) };
					}
					else
					{
						strArray = new[] 
						{ 
							tc.ConvertToString(context, culture, t.Left), 
							tc.ConvertToString(context, culture, t.Top), 
							tc.ConvertToString(context, culture, t.Right), 
							tc.ConvertToString(context, culture, t.Bottom)
						};
					}
					return string.Join(separator, strArray);
				}

				if (destinationType == typeof(InstanceDescriptor))
				{
					var propTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
					var cInfo = typeof(Thickness).GetConstructor(propTypes);

					if (cInfo != null)
					{
						var values = new object[] { t.Left, t.Top, t.Right, t.Bottom };
						return new InstanceDescriptor(cInfo, values);
					}
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns the values in the order of parmNames, or null as soon as one name has no public
		/// property, which callers treat as not convertible.
		/// </summary>
		internal static object[] GetParametersWithReflection(object value, params string[] parmNames)
		{
			var propType = value.GetType();
			var values = new object[parmNames.Length];
			// get values
			for (int i = 0; i < parmNames.Length; i++)
			{
				PropertyInfo pi = propType.GetProperty(parmNames[i]);
				if (pi == null)
				{
					// Couldn't find a property; bail out
					return null;
				}
				values[i] = pi.GetValue(value, null);
			}
			return values;
		}

		/// <summary>
		/// Lets a property grid rebuild the struct through CreateInstance after one side is edited,
		/// since a boxed copy cannot be changed in place.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			if (propertyValues == null)
				return null;

			var values = new object[_propNames.Length];
			for (int i = 0; i < values.Length; i++)
			{
				// Keys must be the exact property names; a missing key or any non-int value, such
				// as a short, returns null instead of a Thickness.
				values[i] = propertyValues[_propNames[i]];
				if (values[i] == null || !(values[i] is int))
				{
					// This could be another value type such as short, so we can't just cast
					return null;
				}
			}

			return new Thickness((int)values[0], (int)values[1], (int)values[2], (int)values[3]);
		}

		/// <summary>
		/// Order must match the four-int constructor, since it drives the reflection parameters,
		/// the CreateInstance arguments and the grid sort.
		/// </summary>
		private static string[] _propNames = new[] { "Left", "Top", "Right", "Bottom" };

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Sorting by _propNames lists the sides as Left, Top, Right, Bottom rather than
			// alphabetically.
			return TypeDescriptor.GetProperties(typeof(Thickness), attributes).Sort(_propNames);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	} // class ThicknessConverter
}
