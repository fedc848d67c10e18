using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Shows an object of settings in the property grid as an expandable entry without a text of its own.
	/// </summary>
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return string.Empty;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
