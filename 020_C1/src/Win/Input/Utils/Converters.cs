using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Input
{
	/// <summary>
	/// Lists the data types a text box value may take, and converts a type name to the type.
	/// </summary>
	internal class DataTypeConverter : TypeConverter
	{
		protected virtual Type[] Types
		{
			get
			{
				return new[] { typeof(string), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal),
					typeof(float), typeof(double), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(object) };
			}
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var name = value as string;
			if (name != null)
				return Types.FirstOrDefault(t => t.FullName == name || t.Name == name) ?? Type.GetType(name, true);
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Type)
				return ((Type)value).FullName;
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Types);
		}
	}

	/// <summary>
	/// The data types a numeric edit value may take.
	/// </summary>
	internal class NumericDataTypeConverter : DataTypeConverter
	{
		protected override Type[] Types
		{
			get { return new[] { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal), typeof(float), typeof(double) }; }
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	/// <summary>
	/// Shows a value of any type as text and reads text back in the type of the value shown.
	/// </summary>
	internal class MultitypeValueConverter : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			var dataType = context?.Instance is C1.Win.Input.Base.C1TextBoxBase box ? box.DataType : typeof(string);
			if (text == null || dataType == typeof(string) || dataType == typeof(object))
				return base.ConvertFrom(context, culture, value);
			if (text.Length == 0)
				return DBNull.Value;
			return ObjectEx.ChangeType(text, dataType, culture ?? CultureInfo.CurrentCulture);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value is DBNull || value == null ? string.Empty : Convert.ToString(value, culture ?? CultureInfo.CurrentCulture);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Lists the format types in a property grid.
	/// </summary>
	internal class FormatTypeConverter : EnumConverter
	{
		public FormatTypeConverter() : base(typeof(FormatType))
		{
		}
	}

	/// <summary>
	/// Lists the data sources of the form in a property grid, as the WinForms list controls do.
	/// </summary>
	internal class DataSourceConverter : ReferenceConverter
	{
		public DataSourceConverter() : base(typeof(System.Collections.IList))
		{
		}

		protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
		{
			return value is System.Collections.IList || value is IListSource;
		}
	}
}

namespace C1.Win.Input.Utils
{
	/// <summary>
	/// Shows the translate values expanded in a property grid.
	/// </summary>
	internal class TranslateValuesConverter : ExpandableObjectConverter
	{
	}
}

namespace C1.Win.Input.Resources
{
	/// <summary>
	/// The resource texts of the Japanese text helpers; a key with no text is shown as the key.
	/// </summary>
	internal class Strings
	{
		internal static System.Resources.ResourceManager ResourceManager
		{
			get { return null; }
		}
	}
}
