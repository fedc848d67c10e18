/*
 * Defines the case sensitivity, culture and error message a post-validation step reads.
 */
using System.Globalization;

namespace C1.Win.Input.Validation
{
	internal interface IPostValidationHolder
	{
		bool CaseSensitive { get; }
		CultureInfo CultureInfo { get; }

		string GetErrorMessage();
	}
}
