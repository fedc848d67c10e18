using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Says what a control does when its input fails parsing or validation: the message, the beep, the
	/// message box, the error provider, and the value put in place of the bad one.
	/// </summary>
	[TypeConverter(typeof(GenericInheritConverter))]
	public class ErrorInfo
	{
		private readonly IErrorInfoHolder _holder;
		private object _valueOnError = DBNull.Value;

		internal ErrorInfo(IErrorInfoHolder holder)
		{
			_holder = holder;
			ErrorProviderWrapper = new ErrorProviderWrapper();
		}

		/// <summary>Gets or sets a value indicating whether the control beeps on an error.</summary>
		[C1Description("ErrorInfo.BeepOnError", "Indicates whether the control beeps on an error.")]
		[DefaultValue(false)]
		public bool BeepOnError { get; set; }

		/// <summary>Gets or sets a value indicating whether the control may lose focus with an invalid value.</summary>
		[C1Description("ErrorInfo.CanLoseFocus", "Indicates whether the control can lose focus when the value is invalid.")]
		[DefaultValue(false)]
		public bool CanLoseFocus { get; set; }

		/// <summary>Gets or sets what happens to the value on an error.</summary>
		[C1Description("ErrorInfo.ErrorAction", "The action taken when the value is invalid.")]
		[DefaultValue(ErrorAction.ResetValue)]
		public ErrorAction ErrorAction { get; set; } = ErrorAction.ResetValue;

		/// <summary>Gets or sets the error message.</summary>
		[C1Description("ErrorInfo.ErrorMessage", "Error message shown in the message box and/or in the exception.")]
		[DefaultValue("")]
		public string ErrorMessage { get; set; } = "";

		/// <summary>Gets or sets the caption of the error message box.</summary>
		[C1Description("ErrorInfo.ErrorMessageCaption", "The caption of the error message box.")]
		[DefaultValue("")]
		public string ErrorMessageCaption { get; set; } = "";

		/// <summary>Gets or sets a value indicating whether the error message is shown in a message box.</summary>
		[C1Description("ErrorInfo.ShowErrorMessage", "Indicates whether the error message is shown in a message box.")]
		[DefaultValue(false)]
		public bool ShowErrorMessage { get; set; }

		/// <summary>Gets or sets the error provider that shows the error beside the control.</summary>
		[C1Description("ErrorInfo.ErrorProvider", "The ErrorProvider that shows the error beside the control.")]
		[DefaultValue(null)]
		public ErrorProvider ErrorProvider
		{
			get { return ErrorProviderWrapper.ErrorProvider; }
			set { ErrorProviderWrapper.ErrorProvider = value; }
		}

		/// <summary>Gets or sets the value set on an error when <see cref="ErrorAction"/> is SetValueOnError.</summary>
		[C1Description("ErrorInfo.ValueOnError", "The value set on an error when ErrorAction is SetValueOnError.")]
		[TypeConverter(typeof(StringConverter))]
		public object ValueOnError
		{
			get { return _valueOnError; }
			set { _valueOnError = value ?? DBNull.Value; }
		}

		/// <summary>Gets or sets the exception behind the error, if any.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Exception InnerException { get; set; }

		internal ErrorProviderWrapper ErrorProviderWrapper { get; private set; }

		/// <summary>Creates a copy of the error info, as handlers may change it for one error.</summary>
		public ErrorInfo Clone()
		{
			var clone = (ErrorInfo)MemberwiseClone();
			clone.ErrorProviderWrapper = new ErrorProviderWrapper { ErrorProvider = ErrorProvider };
			return clone;
		}

		/// <summary>Resets all settings to their defaults.</summary>
		public void Reset()
		{
			BeepOnError = false;
			CanLoseFocus = false;
			ErrorAction = ErrorAction.ResetValue;
			ErrorMessage = "";
			ErrorMessageCaption = "";
			ShowErrorMessage = false;
			ErrorProvider = null;
			_valueOnError = DBNull.Value;
			InnerException = null;
		}

		/// <summary>
		/// Converts <see cref="ValueOnError"/> to the control's new data type; a value that can't be converted
		/// becomes DBNull.
		/// </summary>
		internal void SetDataType(Type dataType)
		{
			if (Utils.Util.IsObjectDbNull(_valueOnError) || dataType == typeof(object))
				return;
			try
			{
				_valueOnError = ObjectEx.ChangeType(_valueOnError, dataType, _holder.CultureInfo);
			}
			catch (Exception)
			{
				_valueOnError = DBNull.Value;
			}
		}
	}
}
