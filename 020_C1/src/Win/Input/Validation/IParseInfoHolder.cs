/*
 * Defines the settings a parse reads: type restriction, case sensitivity, format, null handling,
 * trimming and culture, plus an error message and an Update hook.
 */
namespace C1.Win.Input.Validation
{
	using System.Globalization;

	internal interface IParseInfoHolder
	{
		TypeRestriction GetTypeRestriction();
		bool CaseSensitive { get; }
		FormatType FormatType { get; }
		string CustomFormat { get; }
		string NullText { get; }
		bool EmptyAsNull { get; }
		string GetErrorMessage();
		void Update();
		bool TrimStart { get; }
		bool TrimEnd { get; }
		CultureInfo CultureInfo { get; }

	}
}
