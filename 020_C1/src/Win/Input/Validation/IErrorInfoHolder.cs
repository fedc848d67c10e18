/*
 * Defines a holder whose only member is the culture it supplies.
 */
using System.Globalization;

namespace C1.Win.Input.Validation
{
	internal interface IErrorInfoHolder
	{
		CultureInfo CultureInfo { get; }

	}
}
