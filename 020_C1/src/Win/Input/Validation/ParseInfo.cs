using System;
using System.ComponentModel;
using System.Globalization;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
    using Strings = C1.Win.Input.Localization.Strings;

	/// <summary>
	/// Turns the text of a control into a typed value: the format to parse with, the text that means
	/// null, and the Parsing/Parsed events.
	/// </summary>
	[TypeConverter(typeof(GenericInheritConverter))]
	public class ParseInfo
	{
		private readonly IParseInfoHolder _holder;
		private bool _caseSensitive;
		private FormatType _formatType;
		private string _customFormat = "";
		private string _nullText = "";
		private bool _emptyAsNull;
		private string _errorMessage = "";

		internal ParseInfo(IParseInfoHolder holder)
		{
			_holder = holder;
		}

		/// <summary>Gets or sets which settings come from the control.</summary>
		[DefaultValue(ParseInfoInheritProperties.All)]
		[Browsable(false)]
		public ParseInfoInheritProperties Inherit { get; set; } = ParseInfoInheritProperties.All;

		private bool Inherited(ParseInfoInheritProperties p)
		{
			return (Inherit & p) != 0;
		}

		/// <summary>Gets or sets a value indicating whether the null text is compared case-sensitively.</summary>
		public bool CaseSensitive
		{
			get { return Inherited(ParseInfoInheritProperties.CaseSensitive) ? _holder.CaseSensitive : _caseSensitive; }
			set { _caseSensitive = value; Inherit &= ~ParseInfoInheritProperties.CaseSensitive; }
		}

		/// <summary>Gets or sets the format used to parse.</summary>
		public FormatType FormatType
		{
			get { return Inherited(ParseInfoInheritProperties.FormatType) ? _holder.FormatType : _formatType; }
			set { _formatType = value; Inherit &= ~ParseInfoInheritProperties.FormatType; }
		}

		/// <summary>Gets or sets the custom format string.</summary>
		public string CustomFormat
		{
			get { return Inherited(ParseInfoInheritProperties.CustomFormat) ? _holder.CustomFormat : _customFormat; }
			set { _customFormat = value ?? ""; Inherit &= ~ParseInfoInheritProperties.CustomFormat; }
		}

		/// <summary>Gets or sets the text that stands for DBNull.</summary>
		public string NullText
		{
			get { return Inherited(ParseInfoInheritProperties.NullText) ? _holder.NullText : _nullText; }
			set { _nullText = value ?? ""; Inherit &= ~ParseInfoInheritProperties.NullText; }
		}

		/// <summary>Gets or sets a value indicating whether empty text parses to DBNull.</summary>
		public bool EmptyAsNull
		{
			get { return Inherited(ParseInfoInheritProperties.EmptyAsNull) ? _holder.EmptyAsNull : _emptyAsNull; }
			set { _emptyAsNull = value; Inherit &= ~ParseInfoInheritProperties.EmptyAsNull; }
		}

		/// <summary>Gets or sets the error message.</summary>
		public string ErrorMessage
		{
			get { return Inherited(ParseInfoInheritProperties.ErrorMessage) ? _holder.GetErrorMessage() : _errorMessage; }
			set { _errorMessage = value ?? ""; Inherit &= ~ParseInfoInheritProperties.ErrorMessage; }
		}

		/// <summary>Occurs before the text is parsed; a handler may parse it itself.</summary>
		public event EventHandler<ParseEventArgs> Parsing;

		/// <summary>Occurs after the text was parsed.</summary>
		public event EventHandler<ParseEventArgs> Parsed;

		/// <summary>Resets all settings to their defaults.</summary>
		public void Reset()
		{
			Inherit = ParseInfoInheritProperties.All;
			_caseSensitive = false;
			_formatType = FormatType.DefaultFormat;
			_customFormat = "";
			_nullText = "";
			_emptyAsNull = false;
			_errorMessage = "";
			_holder.Update();
		}

		/// <summary>Gets a value indicating whether a text is the <see cref="NullText"/>.</summary>
		public bool IsTextDbNull(string text, CultureInfo culture)
		{
			var nullText = NullText;
			if (nullText.Length == 0 || text == null)
				return false;
			return culture.CompareInfo.Compare(text.Trim(), nullText, CaseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase) == 0;
		}

		/// <summary>Parses a text to a value of a type.</summary>
		/// <returns>True on success; otherwise the reason is written into <paramref name="errorInfo"/>.</returns>
		public bool Parse(string text, Type dataType, out object value, ErrorInfo errorInfo)
		{
			var e = new ParseEventArgs(text, dataType, null, errorInfo);
			Parsing?.Invoke(this, e);
			if (e.Succeeded)
			{
				value = e.Value;
				Parsed?.Invoke(this, e);
				return true;
			}

			var culture = _holder.CultureInfo;
			if (_holder.TrimStart)
				text = text.TrimStart();
			if (_holder.TrimEnd)
				text = text.TrimEnd();
			try
			{
				if (dataType == typeof(string) || dataType == typeof(object))
					value = text;
				else if (dataType == typeof(DateTime) && FormatType == FormatType.CustomFormat && CustomFormat.Length > 0)
					value = DateTime.ParseExact(text, CustomFormat, culture);
				else if (dataType == typeof(DateTime))
					value = DateTime.Parse(text, culture);
				else if (dataType.IsNumericType())
					value = Convert.ChangeType(decimal.Parse(text, NumberStyles.Any, culture), dataType, culture);
				else
					value = ObjectEx.ChangeType(text, dataType, culture);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
			{
				value = null;
				if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
					errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.MiscStrings.ErrParsingFormatTypeError, text, dataType, FormatType);
				return false;
			}
			e.Value = value;
			e.Succeeded = true;
			Parsed?.Invoke(this, e);
			return true;
		}
	}
}
