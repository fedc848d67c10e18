/*
 * Type converter that lets the property grid pick a map unit from a fixed drop-down list, show it
 * by name and parse a typed name back into a unit. It also serializes a unit into designer code as
 * a constructor call. Names round-trip: ConvertTo returns a unit's Name, and ConvertFrom finds the
 * public static MapUnit field whose value has that Name.
 */
using System;
using System.ComponentModel;
using C1.FlexMap;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace C1.Win.Map.Design
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class MapUnitConverter: TypeConverter
	{
		private const string c_Millimeter   = "Millimeter";
		private const string c_Centimeter   = "Centimeter";
		private const string c_Decimeter    = "Decimeter";
		private const string c_Meter        = "Meter";
		private const string c_Kilometer    = "Kilometer";
		private const string c_Inch         = "Inch";
		private const string c_Foot         = "Foot";
		private const string c_Yard         = "Yard";
		private const string c_Fath         = "Fath";
		private const string c_Furlong      = "Furlong";
		private const string c_Mile         = "Mile";

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Returning true limits the property to the listed units, so free text is not offered
			// as a value.
			return true;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The eleven units offered, in the order the drop-down shows them.
			IMapUnit[] units = new IMapUnit[] {
													MapUnit.Millimeter, 
													MapUnit.Centimeter, 
													MapUnit.Decimeter, 
													MapUnit.Meter,
													MapUnit.Kilometer, 
													MapUnit.Inch, 
													MapUnit.Foot, 
													MapUnit.Yard, 
													MapUnit.Fath, 
													MapUnit.Furlong,
													MapUnit.Mile};
			return new TypeConverter.StandardValuesCollection(units);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string)) {
				if (value == null) {
					// A null unit displays as '(None)', and a value that is not an IMapUnit falls
					// back to its ToString().
					return "(None)";
				}
				var mapUnit = value as IMapUnit;
				if (mapUnit == null) {
					return value.ToString();
				}
				return mapUnit.Name;
			} else if (destinationType == typeof(InstanceDescriptor)) {
				// Generated code recreates the unit as new MapUnit(Name, Abbreviation,
				// MetersPerUnit); the value must be a MapUnit for the cast below.
				var ctor = typeof(MapUnit).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(double) });
				var mapUnit = (MapUnit)value;
				return new InstanceDescriptor(ctor, new object[] { mapUnit.Name, mapUnit.Abbreviation, mapUnit.MetersPerUnit });
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var s = value as string;
			if (s == null) {
				return base.ConvertFrom(context, culture, value);
			}

			// Non-null empty text parses as Meter.
			if (string.IsNullOrEmpty(s)) {
				return MapUnit.Meter;
			}

			// Matching compares the exact, case-sensitive Name of each public static field; fields
			// whose value is not an IMapUnit are skipped, and the first match wins.
			foreach (var fld in typeof(MapUnit).GetFields(BindingFlags.Static | BindingFlags.Public)) {
				var mapUnit = fld.GetValue(null) as IMapUnit;
				if (mapUnit != null && mapUnit.Name == s) {
					return mapUnit;
				}
			}

			// An unknown name keeps the coordinate system's current unit; with no such instance (or
			// no context) it yields null.
			var cs = context != null ? context.Instance as CartesianCoordinateSystem : null;
			if (cs != null) {
				return cs.Unit;
			}

			return null;
		}
	}
}
