using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
    using Strings = C1.Win.Input.Localization.Strings;

	/// <summary>
	/// Checks the text of a control before it is parsed: against an exact list, a wildcard pattern, a
	/// regular expression, or in a PreValidating event.
	/// </summary>
	[TypeConverter(typeof(GenericInheritConverter))]
	public class PreValidation
	{
		private readonly IPreValidationHolder _holder;
		private bool _caseSensitive;
		private bool _trimStart;
		private bool _trimEnd = true;
		private string _errorMessage = "";

		internal PreValidation(IPreValidationHolder holder)
		{
			_holder = holder;
		}

		/// <summary>Gets or sets the validation method.</summary>
		[C1Description("PreValidation.Validation", "Indicates the validation method.")]
		[DefaultValue(PreValidationType.ExactList)]
		public PreValidationType Validation { get; set; }

		/// <summary>Gets or sets the list of strings (ExactList), separated by <see cref="ItemSeparator"/>.</summary>
		[C1Description("PreValidation.ItemList", "The list of strings the input must match.")]
		[DefaultValue("")]
		public string ItemList { get; set; } = "";

		/// <summary>Gets or sets the separator of <see cref="ItemList"/>.</summary>
		[C1Description("PreValidation.ItemSeparator", "The separator of the items in ItemList.")]
		[DefaultValue("|")]
		public string ItemSeparator
		{
			get { return _itemSeparator; }
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(Strings.MiscStrings.ErrEmptyItemSeparator);
				_itemSeparator = value;
			}
		}
		private string _itemSeparator = "|";

		/// <summary>Gets or sets the wildcard pattern or regular expression.</summary>
		[C1Description("PreValidation.PatternString", "The wildcard pattern or regular expression.")]
		[DefaultValue("")]
		public string PatternString { get; set; } = "";

		/// <summary>Gets or sets the regular expression options.</summary>
		[C1Description("PreValidation.RegexOptions", "The regular expression options.")]
		[DefaultValue(ValidationRegexOptions.None)]
		public ValidationRegexOptions RegexOptions { get; set; }

		/// <summary>Gets or sets which settings come from the control.</summary>
		[DefaultValue(PreValidationInheritProperties.All)]
		[Browsable(false)]
		public PreValidationInheritProperties Inherit { get; set; } = PreValidationInheritProperties.All;

		/// <summary>Gets or sets a value indicating whether comparisons are case-sensitive.</summary>
		[C1Description("PreValidation.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
		public bool CaseSensitive
		{
			get { return (Inherit & PreValidationInheritProperties.CaseSensitive) != 0 ? _holder.CaseSensitive : _caseSensitive; }
			set
			{
				_caseSensitive = value;
				Inherit &= ~PreValidationInheritProperties.CaseSensitive;
			}
		}

		/// <summary>Gets or sets a value indicating whether leading spaces are trimmed before the check.</summary>
		[C1Description("PreValidation.TrimStart", "Indicates whether leading spaces are trimmed before the check.")]
		public bool TrimStart
		{
			get { return (Inherit & PreValidationInheritProperties.TrimStart) != 0 ? _holder.TrimStart : _trimStart; }
			set
			{
				_trimStart = value;
				Inherit &= ~PreValidationInheritProperties.TrimStart;
			}
		}

		/// <summary>Gets or sets a value indicating whether trailing spaces are trimmed before the check.</summary>
		[C1Description("PreValidation.TrimEnd", "Indicates whether trailing spaces are trimmed before the check.")]
		public bool TrimEnd
		{
			get { return (Inherit & PreValidationInheritProperties.TrimEnd) != 0 ? _holder.TrimEnd : _trimEnd; }
			set
			{
				_trimEnd = value;
				Inherit &= ~PreValidationInheritProperties.TrimEnd;
			}
		}

		/// <summary>Gets or sets the error message.</summary>
		[C1Description("PreValidation.ErrorMessage", "Error message shown in the standard message box and/or in the exception.")]
		public string ErrorMessage
		{
			get { return (Inherit & PreValidationInheritProperties.ErrorMessage) != 0 ? _holder.GetErrorMessage() : _errorMessage; }
			set
			{
				_errorMessage = value ?? "";
				Inherit &= ~PreValidationInheritProperties.ErrorMessage;
			}
		}

		/// <summary>Occurs when the text is validated with <see cref="PreValidationType.PreValidatingEvent"/>.</summary>
		public event EventHandler<PreValidationEventArgs> Validating;

		/// <summary>Occurs after the text passed the validation.</summary>
		public event EventHandler<PreValidationEventArgs> Validated;

		/// <summary>Resets all settings to their defaults.</summary>
		public void Reset()
		{
			Validation = PreValidationType.ExactList;
			ItemList = "";
			_itemSeparator = "|";
			PatternString = "";
			RegexOptions = ValidationRegexOptions.None;
			Inherit = PreValidationInheritProperties.All;
			_errorMessage = "";
			_holder.Update();
		}

		/// <summary>Validates a text.</summary>
		/// <returns>True when the text passes; otherwise the reason is written into <paramref name="errorInfo"/>.</returns>
		public bool Validate(string text, ErrorInfo errorInfo)
		{
			text = text ?? "";
			if (TrimStart)
				text = text.TrimStart();
			if (TrimEnd)
				text = text.TrimEnd();

			var e = new PreValidationEventArgs(text, this, errorInfo);
			string error = null;
			switch (Validation)
			{
				case PreValidationType.ExactList:
					// An empty list accepts any text.
					if (ItemList.Length > 0 && !MatchesList(text))
						error = Strings.MiscStrings.ErrExactListError;
					break;
				case PreValidationType.Wildcards:
					if (PatternString.Length > 0 && !Regex.IsMatch(text, WildcardToRegex(PatternString), CaseSensitive ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase))
						error = Strings.MiscStrings.ErrWildcardError;
					break;
				case PreValidationType.RegexPattern:
					var options = (RegexOptions)(int)RegexOptions;
					if (!CaseSensitive)
						options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
					if (PatternString.Length > 0 && !Regex.IsMatch(text, PatternString, options))
						error = Strings.MiscStrings.ErrRegularExpressionError;
					break;
				case PreValidationType.PreValidatingEvent:
					Validating?.Invoke(this, e);
					if (!e.Succeeded)
						error = Strings.MiscStrings.ErrPreValidationError;
					break;
			}
			if (error != null)
			{
				if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
					errorInfo.ErrorMessage = error;
				return false;
			}
			Validated?.Invoke(this, e);
			return true;
		}

		private bool MatchesList(string text)
		{
			var compare = _holder.CultureInfo.CompareInfo;
			var options = CaseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase;
			foreach (var item in ItemList.Split(new[] { _itemSeparator }, StringSplitOptions.None))
			{
				if (compare.Compare(text, item, options) == 0)
					return true;
			}
			return false;
		}

		/// <summary>'*' stands for any run of characters, '?' for one, '#' for one digit.</summary>
		private static string WildcardToRegex(string pattern)
		{
			return "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".").Replace("#", @"\d") + "$";
		}
	}
}
