using System;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Provides data for the PreValidating and PreValidated events.
	/// </summary>
	public class PreValidationEventArgs : EventArgs
	{
		internal PreValidationEventArgs(string text, PreValidation preValidation, ErrorInfo errorInfo)
		{
			Text = text;
			PreValidation = preValidation;
			ErrorInfo = errorInfo;
		}

		/// <summary>Gets the text being validated.</summary>
		public string Text { get; }

		/// <summary>Gets the pre-validation settings.</summary>
		public PreValidation PreValidation { get; }

		/// <summary>Gets the error info, which a handler may change.</summary>
		public ErrorInfo ErrorInfo { get; }

		/// <summary>Gets or sets a value indicating whether the validation succeeded.</summary>
		public bool Succeeded { get; set; } = true;
	}

	/// <summary>
	/// Provides data for the PostValidating and PostValidated events.
	/// </summary>
	public class PostValidationEventArgs : EventArgs
	{
		internal PostValidationEventArgs(object value, PostValidation postValidation, ErrorInfo errorInfo)
		{
			Value = value;
			PostValidation = postValidation;
			ErrorInfo = errorInfo;
		}

		/// <summary>Gets the typed value being validated.</summary>
		public object Value { get; }

		/// <summary>Gets the post-validation settings.</summary>
		public PostValidation PostValidation { get; }

		/// <summary>Gets the error info, which a handler may change.</summary>
		public ErrorInfo ErrorInfo { get; }

		/// <summary>Gets or sets a value indicating whether the validation succeeded.</summary>
		public bool Succeeded { get; set; } = true;
	}

	/// <summary>
	/// Provides data for the Parsing and Parsed events.
	/// </summary>
	public class ParseEventArgs : EventArgs
	{
		internal ParseEventArgs(string text, Type dataType, object value, ErrorInfo errorInfo)
		{
			Text = text;
			DataType = dataType;
			Value = value;
			ErrorInfo = errorInfo;
		}

		/// <summary>Gets the text being parsed.</summary>
		public string Text { get; }

		/// <summary>Gets the type the text is parsed to.</summary>
		public Type DataType { get; }

		/// <summary>Gets or sets the parsed value; a Parsing handler that sets it and Succeeded does the parse itself.</summary>
		public object Value { get; set; }

		/// <summary>Gets the error info, which a handler may change.</summary>
		public ErrorInfo ErrorInfo { get; }

		/// <summary>Gets or sets a value indicating whether the parse succeeded.</summary>
		public bool Succeeded { get; set; }
	}

	/// <summary>
	/// Provides data for the ValidationError event.
	/// </summary>
	public class ValidationErrorEventArgs : EventArgs
	{
		internal ValidationErrorEventArgs(ErrorReason reason, string text, object value, ErrorInfo errorInfo)
		{
			Reason = reason;
			Text = text;
			Value = value;
			ErrorInfo = errorInfo;
		}

		/// <summary>Gets the reason of the error.</summary>
		public ErrorReason Reason { get; }

		/// <summary>Gets the text that caused the error.</summary>
		public string Text { get; }

		/// <summary>Gets the value that caused the error.</summary>
		public object Value { get; }

		/// <summary>Gets the error info, which a handler may change.</summary>
		public ErrorInfo ErrorInfo { get; }
	}
}
