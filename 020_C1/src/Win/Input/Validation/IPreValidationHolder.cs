/*
 * Defines the same members as the post-validation holder, plus trimming flags and an Update
 * method.
 */
namespace C1.Win.Input.Validation
{
	using System.Globalization;

	internal interface IPreValidationHolder
	{
		bool CaseSensitive { get; }
		CultureInfo CultureInfo { get; }

		string GetErrorMessage();
		bool TrimEnd { get; }
		bool TrimStart { get; }
		void Update();
	}
}
