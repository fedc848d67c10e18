using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace C1.Win.Map.Design
{
	/// <summary>
	/// Shows a <see cref="MapSlice"/> as "zoom: lat x long" and has the designer write it as a constructor call.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MapSliceConveter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor lets the designer write new MapSlice(zoom, latSlices, longSlices)
			// into code.
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var slice = value as MapSlice;
			if (slice != null && destinationType == typeof(InstanceDescriptor))
			{
				// The argument order (zoom, lat slices, long slices) must match this constructor's
				// parameters.
				var ctor = typeof(MapSlice).GetConstructor(new Type[] { typeof(double), typeof(int), typeof(int) });
				return new InstanceDescriptor(ctor, new object[] { slice.Zoom, slice.LatSlices, slice.LongSlices });
			}
			if (slice != null && destinationType == typeof(string))
				return string.Format(culture ?? CultureInfo.CurrentCulture, "{0}: {1} x {2}", slice.Zoom, slice.LatSlices, slice.LongSlices);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
