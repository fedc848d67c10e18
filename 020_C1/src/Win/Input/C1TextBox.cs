namespace C1.Win.Input
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;

	using C1.Win.Input.Base;
	using C1.Win.Input.Formating;
	using C1.Win.Input.Localization;
	using C1.Win.Input.Styles;
	using C1.Win.Input.Theming;
	using C1.Win.Input.Validation;
	using C1.Win.Input.View;

	/// <summary>
	/// Represents a text box that keeps a typed value in step with its text.
	/// </summary>
	[C1Description("C1TextBox", "Represents a text box control.")]
	[ToolboxItem(false)]
	public class C1TextBox : C1TextBoxBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1TextBox"/> class.
		/// </summary>
		public C1TextBox() : base(new TextBoxThemeProvider())
		{
			InitilizeView(new TextBoxView());
			ApplyStyle();
		}

		/// <summary>
		/// Gets or sets the C1TextBox styles.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1TextBox.Styles", "The C1TextBox styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TextBoxStyles Styles
		{
			get { return ThemeProvider.CurrentTheme as TextBoxStyles; }
			set
			{
				if (ThemeProvider.CurrentTheme != value)
					ThemeProvider.CurrentTheme.Copy(value);
			}
		}

		#region Input mask

		/// <summary>
		/// Gets the mask of a masked text box while its edit mask is set; typed keys then go through it.
		/// </summary>
		private MaskInfo ActiveMask
		{
			get
			{
				var mask = (this as C1MaskedTextBox)?.MaskInfo;
				return mask != null && mask.IsActive ? mask : null;
			}
		}

		/// <inheritdoc/>
		protected override void ProcessKeyDown(KeyEventArgs e)
		{
			base.ProcessKeyDown(e);
			var mask = ActiveMask;
			if (!e.Handled && mask != null && !ReadOnly && e.KeyCode == Keys.Delete)
			{
				mask.ProcessDelete(false);
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		/// <inheritdoc/>
		protected override void ProcessKeyPress(KeyPressEventArgs e)
		{
			base.ProcessKeyPress(e);
			var mask = ActiveMask;
			if (e.Handled || mask == null || ReadOnly)
				return;
			if (e.KeyChar == '\b')
			{
				mask.ProcessDelete(true);
				e.Handled = true;
			}
			else if (!char.IsControl(e.KeyChar))
			{
				// The mask places or rejects every printable key; the inner text box never inserts it.
				mask.ProcessChar(e.KeyChar);
				e.Handled = true;
			}
		}

		/// <inheritdoc/>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			ActiveMask?.UpdateDisplay();
		}

		/// <summary>
		/// With a mask, the value is parsed from the text without prompts (and literals, unless they are
		/// saved); text that leaves a required placeholder empty fails as an edit mask error.
		/// </summary>
		internal override ErrorReason ParseContent(string text, out object parsedValue, ErrorInfo errorInfo, bool raiseEvents = true)
		{
			var mask = ActiveMask;
			if (mask == null)
				return base.ParseContent(text, out parsedValue, errorInfo, raiseEvents);

			string display = mask.Display(text);
			string stored = mask.GetStoredText(display);
			if (stored.Length > 0 && !mask.IsComplete(display))
			{
				parsedValue = null;
				errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Localization.Strings.MiscStrings.ErrEditMaskError, text, mask.EditMask);
				return ErrorReason.EditMaskError;
			}
			return base.ParseContent(stored, out parsedValue, errorInfo, raiseEvents);
		}

		#endregion
	}
}
