/*
 * Edits numeric values through an inner text box whose NumericInputHelper filters keystrokes and
 * extracts the number, with spin buttons and public SpinUp/SpinDown stepping the value by
 * Increment. When focused, a spin parses the current text, raises UpDownButtonClick, steps the
 * parsed value with ObjectEx, validates the result and assigns Value; when not focused, it steps
 * the stored Value directly. ParseContent turns text into a value along one of three paths: empty
 * text, standard parsing, or the helper's data when it is active. Increment is kept converted to
 * DataType, so changing DataType also converts the increment.
 */
namespace C1.Win.Input
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using C1.Win.Input.Formating;
	using C1.Win.Input.Localization;
	using C1.Win.Input.Styles;
	using C1.Win.Input.Theming;
	using C1.Win.Input.Validation;
	using System.Globalization;
	using C1.Win.Input.Utils;
	using C1.Win.Input.View;
	using C1.Win.Input.Base;
	using C1.Util.Licensing;

	/// <summary>
	/// Represents a control for numeric values editing.
	/// </summary>
	[C1Description("C1NumericEdit", "Represents a control for numeric values editing.")]
	[ToolboxItem(true)]
	public class C1NumericEdit : C1TextBoxBase, INumericEditHolder, INumericEdit
	{
		#region Fields

		/// <summary>
		/// Boxed step value kept in the DataType's type; the default 1m matches the default decimal
		/// DataType and the value ShouldSerializeIncrement treats as default.
		/// </summary>
		private object _increment = 1m;
		private readonly INumericEditView _view;
		/// <summary>
		/// Set on mouse down and cleared on mouse up, so a mouse up with no matching down in this
		/// control is ignored.
		/// </summary>
		private bool _mouseDownOccured;
		/// <summary>
		/// Records that a multi-click selected all, so the following left mouse up selects all
		/// again.
		/// </summary>
		private bool _spDoubleClick;
		private bool _isNegative;
		/// <summary>
		/// Inner text box seen through its numeric interface; it supplies the input helper,
		/// EditMode and ValueBeforeEdit.
		/// </summary>
		private readonly IInternalNumericEdit _internalNumericEdit;
		private readonly NumericInputHelper _numericInputHelper;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="C1NumericEdit"/> class.
		/// </summary>
		public C1NumericEdit() : base(new NumericEditThemeProvider())
		{
			ProviderInfo.Validate(typeof(C1NumericEdit), this);

			// Spin clicks are wired before InitilizeView, so the view's up and down buttons reach
			// SpinUp and SpinDown.
			_view = new NumericEditView();
			_view.DownButtonClick += View_DownButtonClick;
			_view.UpButtonClick += View_UpButtonClick;

			InitilizeView(_view);

			// The inner TextBox must implement IInternalNumericEdit, or the next line fails with a
			// null reference.
			_internalNumericEdit = TextBox as IInternalNumericEdit;
			_numericInputHelper = _internalNumericEdit.NumericInputHelper;
			// Sets the base property directly, bypassing the override, because _increment is
			// already a decimal and needs no conversion.
			base.DataType = typeof(decimal);

			ApplyStyle();
		}

		private void View_UpButtonClick(object sender, EventArgs e)
		{
			SpinUp();
		}

		private void View_DownButtonClick(object sender, EventArgs e)
		{
			SpinDown();
		}

		#endregion Constructors

		#region Public properties

		#region Theming
		/// <summary>
		/// Gets the C1NumericEdit styles.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1NumericEdit.Styles", "The C1NumericEdit styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public NumericEditStyles Styles
		{
			get
			{
				return ThemeProvider.CurrentTheme as NumericEditStyles;
			}
			set
			{
				// Assigning the current theme itself does nothing; any other styles object has its
				// values copied into the existing theme, which is not replaced.
				if (ThemeProvider.CurrentTheme != value)
				{
					ThemeProvider.CurrentTheme.Copy(value);
				}
			}
		}
		#endregion Theming

		#region Data Type

		#region DataType

		/// <summary>
		/// Gets or sets the type of the Value property.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1NumericEdit.DataType", "Type of the Value property.")]
		[TypeConverter(typeof(NumericDataTypeConverter))]
		[DefaultValue(typeof(decimal))]
		public override Type DataType
		{
			get { return base.DataType; }
			set
			{
				// Only a real type change converts the increment: Convert.ChangeType is tried
				// first (1m to int gives 1) and ObjectEx.ChangeType is the fallback. If that also
				// throws, DataType stays unchanged and the exception propagates, which
				// UpdateDataType relies on.
				if (!base.DataType.Equals(value))
				{
					try
					{
						_increment = Convert.ChangeType(_increment, value, CultureInfo);
					}
					catch (Exception)
					{
						_increment = _increment == null ? null : ObjectEx.ChangeType(_increment, value, CultureInfo);
					}
					base.DataType = value;
				}
			}
		}
		#endregion DataType



		#region Increment
		/// <summary>
		/// Indicates the amount to increment/decrement when the user clicks up/down buttons.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1NumericEdit.Increment", "Indicates the amount to increment/decrement when the user clicks up/down buttons.")]
		[TypeConverter(typeof(MultitypeValueConverter))]
		public object Increment
		{
			get { return _increment; }
			set
			{
				// Compares references, so an equal value boxed anew still passes and is stored
				// again.
				if (_increment != value)
				{
					// Values that Util.IsObjectDbNull reports as DBNull are rejected with
					// InvalidCastException.
					if (Util.IsObjectDbNull(value))
						throw new InvalidCastException(Localization.Strings.MiscStrings.ErrNullArg);

					Type valueType = value.GetType();
					Type dataType = DataType;

					// A value already of DataType, or any value when DataType is object, is stored
					// as is; otherwise it is converted, e.g. int 5 with DataType decimal becomes
					// 5m.
					if (valueType.Equals(dataType) || dataType.Equals(typeof(object)))
					{
						_increment = value;
						return;
					}

					_increment = value == null ? null
						: ObjectEx.ChangeType(value, dataType, CultureInfo);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the inner increment property is serialized.
		/// </summary>
		protected bool ShouldSerializeIncrement()
		{
			decimal incr = default(decimal);

			// A failed conversion leaves incr at 0, so an increment that cannot become a decimal
			// is treated as non-default and serialized; a double 1.0 converts to 1m and is not
			// serialized.
			try
			{
				incr = (decimal)Convert.ChangeType(_increment, typeof(decimal), CultureInfo);
			}
			catch (Exception)
			{
				// just ignore exception
			}

			return incr != 1m;
		}

		/// <summary>
		/// Resets the Increment property to its default value.
		/// </summary>
		protected void ResetIncrement()
		{
			Increment = 1m;
		}
		#endregion Increment
		#endregion Data Type

		#region Behavior

		#region NumericInputKeys
		/// <summary>
		/// Indicates whether special keys are required.
		/// <remarks>Determines whether the control allows input of special characters:</remarks>
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.NumericInputKeys", "Indicates whether special keys are required.")]
		[DefaultValue(NumericInputKeys.Standard)]
		public NumericInputKeys NumericInputKeys
		{
			get
			{
				return _numericInputHelper.NumericInputKeys;
			}
			set
			{
				_numericInputHelper.NumericInputKeys = value;
			}
		}
		#endregion NumericInputKeys
		#endregion Behavior

		#endregion Public properties

		#region Events

		#region UpDownButtonClick

		/// <summary>
		/// Occurs when UpDown buttons are clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when UpDown buttons are clicked.")]
		public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;
		/// <summary>
		/// Raises the UpDownButtonClick event.
		/// </summary>
		/// <param name="e">The key event argument.</param>
		protected virtual void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
		{
			UpDownButtonClick?.Invoke(this, e);
		}

		private void RaiseUpDownButtonClick(UpDownButtonClickEventArgs e)
		{
			// Works on ErrorInfo.Clone() rather than on the control's ErrorInfo.
			ErrorInfo errInfo = ErrorInfo.Clone();
			object parsedValue;
			// With raiseEvents false, validators are skipped here. Text that fails to parse, or
			// parses to DBNull, ends the spin before UpDownButtonClick is raised.
			if (ParseContent(this.Text, out parsedValue, errInfo, false) != ErrorReason.None || Util.IsObjectDbNull(parsedValue))
				return;

			OnUpDownButtonClick(e);

			// A handler that sets Handled takes over the spin and no value change is made.
			if (e.Handled)
				return;

			object incrementedValue = null;
			Type type = DataType;

			// The sign of Delta picks the direction; a Delta of 0 leaves incrementedValue null, so
			// nothing changes.
			if (e.Delta > 0)
				incrementedValue = parsedValue == null ? null
					: ObjectEx.IncrementValue(parsedValue, type, _increment);
			else if (e.Delta < 0)
				incrementedValue = parsedValue == null ? null
					: ObjectEx.DecrementValue(parsedValue, type, _increment);

			if (incrementedValue != null)
			{
				errInfo = ErrorInfo.Clone();

				// The stepped value must pass pre-validation on its string form and
				// post-validation on the value itself; failing either leaves Value untouched.
				if (!PreValidation.Validate(Convert.ToString(incrementedValue), errInfo))
					return;
				if (!PostValidation.Validate(incrementedValue, errInfo))
					return;

				this.Value = incrementedValue;

				// With right-to-left layout, the caret is moved to the end of the new text.
				if (RightToLeft == RightToLeft.Yes)
					Select(Text.Length, 0);
			}

		}

		#endregion UpDownButtonClick

		#endregion Events


		#region Public method getting the incremented value
		/// <summary>
		/// Spins the control up.
		/// </summary>
		public virtual void SpinUp()
		{
			UpDownButtonClickEventArgs args = new UpDownButtonClickEventArgs(1, false);

            // When focused, the spin goes through the text-parsing path so that pending typed text
            // is used; otherwise it steps the stored Value and skips validation.
            if (Focused)
            {
                RaiseUpDownButtonClick(args);
                return;
            }
				   
			OnUpDownButtonClick(args);
			if (args.Handled)
				return;

			object incrementedValue = GetIncrementedValue(Value, true, Increment);
			if (incrementedValue != null)
				Value = incrementedValue;
		}

		/// <summary>
		/// Spins the control up.
		/// </summary>
		public void SpinUp(object increment)
		{
			// This overload ignores focus and always steps the stored Value; a null increment
			// falls back to _increment in GetIncrementedValue.
			UpDownButtonClickEventArgs args = new UpDownButtonClickEventArgs(1, false);
			
			OnUpDownButtonClick(args);
			if (args.Handled)
				return;

			object incrementedValue = GetIncrementedValue(Value, true, increment);
			if (incrementedValue != null)
				Value = incrementedValue;
		}

		/// <summary>
		/// Spins the control down.
		/// </summary>
		public virtual void SpinDown()
		{
			UpDownButtonClickEventArgs args = new UpDownButtonClickEventArgs(-1, false);

            if (Focused)
            {
                RaiseUpDownButtonClick(args);
                return;
            }
			
			OnUpDownButtonClick(args);
			if (args.Handled)
				return;

			object incrementedValue = GetIncrementedValue(Value, false, Increment);
			if (incrementedValue != null)
				Value = incrementedValue;
		}

		/// <summary>
		/// Spins the control down.
		/// </summary>
		public void SpinDown(object decrement)
		{
			UpDownButtonClickEventArgs args = new UpDownButtonClickEventArgs(-1, false);

			OnUpDownButtonClick(args);
			if (args.Handled)
				return;

			object incrementedValue = GetIncrementedValue(Value, false, decrement);
			if (incrementedValue != null)
				Value = incrementedValue;
		}

		/// <summary>
		/// Returns null for a DBNull or null value, which callers treat as no change; a null
		/// incrementValue is replaced by _increment.
		/// </summary>
		private object GetIncrementedValue(object value, bool increment, object incrementValue)
		{
			if (incrementValue == null)
				incrementValue = this._increment;
			var dataType = DataType;

			if (value is DBNull)
				return null;

			return increment
				? (value == null ? null : ObjectEx.IncrementValue(value, dataType, incrementValue))
				: (value == null ? null : ObjectEx.DecrementValue(value, dataType, incrementValue));
		}
		#endregion Public method getting the incremented value

		#region Value
		/// <summary>
		/// Gets or sets the current DataType representation of the visual information contained in the control.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.Value", "The current DataType representation of the visual information contained in the control.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TypeConverter(typeof(DecimalConverter))]
		public override object Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				base.Value = value;
			}
		}
		#endregion Value

		/// <summary>
		/// Handles text changed.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> object containing information about the event.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			if (DataType.IsNumericType())
			{
				// A leading minus is checked after trimming whitespace, so " -5" counts as
				// negative.
				bool isNegative = Text.Trim().StartsWith("-");
				if (_isNegative != isNegative)
				{
					_isNegative = isNegative;
				}
			}

			// The helper decides whether the change propagates; when it returns false, TextChanged
			// is not raised and Modified stays as it was.
			if (_numericInputHelper.OnTextChanged())
			{
				if (_internalNumericEdit.EditMode)
					Modified = true;

				base.OnTextChanged(e);
				// In edit mode with FireOnAnyChange, every accepted text change also raises
				// ValueChanged.
				if (_internalNumericEdit.EditMode && this.ValueChangedBehavior == ValueChangedBehavior.FireOnAnyChange)
					OnValueChanged(e);
			}
		}
		
		#region ParseContent

		internal override ErrorReason ParseContent(
			string text,
			out object parsedValue,
			ErrorInfo errorInfo,
			bool raiseEvents = true)
		{
			// Parsing needs the numeric helper, so a disposed control throws here instead.
			if (IsDisposed) throw new ObjectDisposedException(GetType().Name);

			parsedValue = null;
			bool isEmptyString = string.IsNullOrEmpty(text);
			bool emptyAsNull = ParseInfo.EmptyAsNull;
            bool emptyStrNotacceptable = false;
			// Whitespace-only text counts as empty only when EmptyAsNull is set and trimming is
			// on. For example, "  " with EmptyAsNull and TrimEnd gives DBNull; "" without
			// EmptyAsNull restores ValueBeforeEdit; "  " without EmptyAsNull goes on to parsing.
			if (isEmptyString)
                emptyStrNotacceptable = !emptyAsNull;
			else
				isEmptyString |= emptyAsNull && ((TrimStart || TrimEnd) && text.TrimEnd().Length == 0);

			if (isEmptyString && (emptyAsNull || emptyStrNotacceptable))
			{
				if (emptyAsNull)
				{
					parsedValue = DBNull.Value;
				}
				else
				{
					parsedValue = _internalNumericEdit.ValueBeforeEdit; // return to the beginning value
				}
			}
			else if (!_numericInputHelper.Active)
			{
				// Standard path: text that ParseInfo recognizes as null becomes DBNull; anything
				// else is pre-validated, then parsed into DataType.
				if (ParseInfo.IsTextDbNull(text, CultureInfo))
				{
					parsedValue = DBNull.Value;
				}
				else
				{
                    // The message is preset so that a failing validator leaves its own message; it
                    // is replaced by the parser's message before parsing.
                    errorInfo.ErrorMessage = PreValidation.ErrorMessage;
					if (raiseEvents && !PreValidation.Validate(text, errorInfo))
						return ErrorReason.PreValidationError;
					errorInfo.ErrorMessage = ParseInfo.ErrorMessage;
					try
					{
						if (!ParseInfo.Parse(text, DataType, out parsedValue, errorInfo))
							return ErrorReason.ParsingError;
					}
					catch (FormatException ex)
					{
						errorInfo.ErrorMessage = ex.Message;
						return ErrorReason.ParsingError;
					}
					catch (InvalidCastException ex)
					{
						// For cast failures, the exception text is appended in parentheses to the
						// parser's message instead of replacing it.
						errorInfo.ErrorMessage = errorInfo.ErrorMessage + " (" + ex.Message + ")";
						return ErrorReason.ParsingError;
					}
				}
			}
			else
			{
				try
				{
					// While the helper is active, its extracted data is taken as the parsed value,
					// and only its string form is pre-validated.
					var stringValue = _numericInputHelper.GetData();
					parsedValue = stringValue;
					errorInfo.ErrorMessage = PreValidation.ErrorMessage;
                    if (raiseEvents && !PreValidation.Validate(Convert.ToString(parsedValue), errorInfo))
						return ErrorReason.PreValidationError;
				}
				catch (FormatException ex)
				{
					errorInfo.ErrorMessage = ex.Message;
					return ErrorReason.ParsingError;
				}
				catch (InvalidCastException ex)
				{
					errorInfo.ErrorMessage = errorInfo.ErrorMessage + " (" + ex.Message + ")";
					return ErrorReason.ParsingError;
				}
			}

			// Post-validation runs on every successful path, including DBNull and the restored
			// ValueBeforeEdit, but only when raiseEvents is true.
			errorInfo.ErrorMessage = PostValidation.ErrorMessage;
			if (raiseEvents && !PostValidation.Validate(parsedValue, errorInfo))
				return ErrorReason.PostValidationError;

			return ErrorReason.None;
		}

		#endregion ParseContent

		#region Misc

		#region OnMouseDown

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">The mouse event argument.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			_mouseDownOccured = true;
			base.OnMouseDown(e);

			_spDoubleClick = false;

			// After disposal the input helper is not touched.
			if (IsDisposed)
			{
				// _numericInputHelper is null 
			}
			else if (_numericInputHelper.Active && e.Button == MouseButtons.Left && e.Clicks > 1)
			{

				SelectAll();
				_spDoubleClick = true;
			}
		}

		#endregion OnMouseDown

		#region OnMouseUp

		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		/// <param name="e">The mouse event argument.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!_mouseDownOccured)
				return;
			_mouseDownOccured = false;

			base.OnMouseUp(e);

			if (IsDisposed)
			{
				// _numericInputHelper is null 
			}
			else if (_numericInputHelper.Active && e.Button == MouseButtons.Left && _spDoubleClick)
			{
				SelectAll();
				_spDoubleClick = false;
			}
		}

		#endregion OnMouseUp


		#region UpdateDataType
		/// <summary>
		/// Updates data type according column type.
		/// </summary>
		/// <param name="propertyType">Type of column value.</param>
		protected override void UpdateDataType(Type propertyType)
		{
			// Only these seven numeric types update DataType; any other column type leaves it
			// unchanged.
			if (propertyType.Equals(typeof(byte)) ||
				propertyType.Equals(typeof(decimal)) ||
				propertyType.Equals(typeof(double)) ||
				propertyType.Equals(typeof(short)) ||
				propertyType.Equals(typeof(int)) ||
				propertyType.Equals(typeof(long)) ||
				propertyType.Equals(typeof(float)))
			{
				try
				{
					DataType = propertyType;
				}
				catch (Exception)
				{
					// If converting the increment fails, Value is cleared to DBNull and the type
					// change is retried; a second failure propagates.
					Value = DBNull.Value;
					DataType = propertyType;
				}
			}
		}
		#endregion UpdateDataType

		#region ProcessKeyDown

		/// <summary>
		/// Processes key down event.
		/// </summary>
		/// <param name="e">Key event argument.</param>
		protected override void ProcessKeyDown(KeyEventArgs e)
		{
			// Base handling runs first, and the helper sees only keys the base left unhandled.
			base.ProcessKeyDown(e);

			if (e.Handled)
				return;

			//_numericInputHelper became null after disposing so check IsDisposed
			if (IsDisposed)
			{
				// _numericInputHelper is null 
			}
			else
				_numericInputHelper.OnKeyDown(e);
		}

		#endregion ProcessKeyDown

		#region ProcessKeyPress

		/// <summary>
		/// Processes key press event.
		/// </summary>
		/// <param name="e">Key press event argument.</param>
		protected override void ProcessKeyPress(KeyPressEventArgs e)
		{
			base.ProcessKeyPress(e);

			if (e.Handled)
				return;

			// Clipboard control characters return before reaching the numeric helper, so they are
			// left to base handling.
			switch (e.KeyChar)
			{
				case ((char)3): // ctrl-C, copy
				case (char)22: // ctrl-V, paste				
				case (char)24: // ctrl-X, cut
					return;
				default:
					break;
			}

			_numericInputHelper.OnKeyPress(e);
		}
		#endregion ProcessKeyPress

		#endregion Misc

		#region INumericEditHolder
		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion INumericEditHolder
	}
}
