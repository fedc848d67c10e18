/*
 * Defines the owning control's side of a text box: value and text, placeholder, data type and
 * source, and error info. It also has hooks for escape handling, selection refresh, reading the
 * inner value, pushing the current text into the value and checking validation.
 */
using System;
using C1.Win.Input.Validation;

namespace C1.Win.Input.View
{
	internal interface ITextBoxHolder
	{
		bool AcceptsEscape { get; }
		string Placeholder { get; }
		bool Initialization { get; }
		object Value { get; set; }
		string Text { get; set; }

		ErrorInfo ErrorInfo { get; }
		Type DataType { get; }
		object DataSource { get; }
		bool ShouldHandleEscape();
		void UpdateSelection();
		object GetInnerValue();
		bool UpdateValueWithCurrentText();

		/// <summary>
		/// Because parsedValue is passed by ref, the check can replace the parsed value.
		/// </summary>
		bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo);
	}
}
