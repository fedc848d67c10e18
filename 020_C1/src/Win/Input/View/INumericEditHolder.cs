/*
 * Defines a holder that supplies the culture for numeric editing.
 */
using System.Globalization;

namespace C1.Win.Input.View
{
	internal interface INumericEditHolder
	{
		CultureInfo CultureInfo { get; }
	}
}
