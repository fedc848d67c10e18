/*
 * String constants that name PDF value types such as Int, Name or Dict. Because they are const,
 * each value is copied into every place that uses it.
 */
using System;

namespace GrapeCity.Documents.Pdf.Spec
{
	internal static class PdfTypeName
	{
		public const string Bool = "Bool";

		public const string NullableBool = "NullableBool";

		public const string Int = "Int";

		public const string String = "String";

		public const string Name = "Name";

		public const string Float = "Float";

		public const string NullableFloat = "NullableFloat";

		public const string Dict = "Dict";

		public const string Array = "Array";

		public const string DateTime = "DateTime";

		/// <summary>
		/// Array names are spelled "Array of " plus the element name, so IntArray reads "Array of
		/// Int"; RealObjArray uses "Object" as its element name.
		/// </summary>
		public const string IntArray = "Array of Int";

		public const string FloatArray = "Array of Float";

		public const string BoolArray = "Array of Bool";

		public const string NameArray = "Array of Name";

		public const string StringArray = "Array of String";

		public const string RealObjArray = "Array of Object";

		public const string DictArray = "Array of Dict";

		public const string ReferenceArray = "Array of Reference";

		public const string DeviceRGBColor = "DeviceRGB color";

		public const string Color = "Color";

		public const string Reference = "Reference";
	}
}
