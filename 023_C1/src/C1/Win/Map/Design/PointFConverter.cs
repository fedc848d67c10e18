using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace C1.Win.Map.Design
{
	/// <summary>
	/// Converts a <see cref="PointF"/> to and from text "X; Y" (the culture's list separator) and has the
	/// designer write it as a constructor call.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PointFConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);
			culture = culture ?? CultureInfo.CurrentCulture;
			// The text is split on the first character of the list separator. In en-US, "1.5, 2"
			// gives "1.5" and " 2", and float.Parse accepts the leading space.
			var parts = s.Split(culture.TextInfo.ListSeparator[0]);
			// Anything other than exactly two pieces is a format error.
			if (parts.Length != 2)
				throw new FormatException(s);
			return new PointF(float.Parse(parts[0], culture), float.Parse(parts[1], culture));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is PointF)
			{
				var p = (PointF)value;
				culture = culture ?? CultureInfo.CurrentCulture;
				if (destinationType == typeof(string))
					return p.X.ToString(culture) + culture.TextInfo.ListSeparator + " " + p.Y.ToString(culture);
				if (destinationType == typeof(InstanceDescriptor))
					return new InstanceDescriptor(typeof(PointF).GetConstructor(new Type[] { typeof(float), typeof(float) }), new object[] { p.X, p.Y });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
