namespace C1.Win.Input
{
	using System;
	using System.Linq;
	using System.ComponentModel;

	using C1.Win.Input.Formating;
	using C1.Win.Input.Localization;
	using C1.Util.Licensing;
	using C1.Win.Input.Validation;
	using C1.Win.Input.View;

	/// <summary>
	/// Represents masked text box control.
	/// </summary>
	[ToolboxItem(false)]
	public class C1MaskedTextBox
		: C1TextBox, IMaskInfoHolder
	{
		private readonly IInternalTextBox _internalTextBox; 

		/// <summary>
		/// Initializes a new instance of the <see cref="C1MaskedTextBox"/> class.
		/// </summary>
		public C1MaskedTextBox()
		{
			ProviderInfo.Validate(typeof(C1MaskedTextBox), this);
			// MaskInfo must be created here, before any EditMask assignment; otherwise the
			// EditMask getter and setter would dereference null.
			MaskInfo = new MaskInfo(this, false);
			// Stays null if the inner text box does not implement IInternalTextBox, in which case
			// setting EditMask throws.
			_internalTextBox = TextBox as IInternalTextBox;
		}

		#region Input Mask Properites

		#region MaskInfo Property

		/// <summary>
		/// Gets the input mask information.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MaskInfo MaskInfo { get; }

		/// <summary>
		/// Gets a value indicating whether the inner
		/// maskInfo property is serialized.
		/// </summary>
		protected bool ShouldSerializeMaskInfo()
		{
			return ObjectEx.IsSerialized(MaskInfo);
		}

		/// <summary>
		/// Reset the mask info property.
		/// </summary>
		protected void ResetMaskInfo()
		{
			MaskInfo.Reset();
		}
		#endregion MaskInfo Property

		#region ExitOnLastChar Property
		/// <summary>
		/// Gets or sets a value indicating whether the focus moves to the next control
		/// when the mask is filled.
		/// </summary>
		[DefaultValue(false)]
		public bool ExitOnLastChar
		{
			get
			{
				return MaskInfo.AutoTabWhenFilled;
			}
			set
			{
				MaskInfo.AutoTabWhenFilled = value;
			}
		}
		#endregion ExitOnLastChar Property

		#region EditMask Property
		/// <summary>
		/// Gets or sets the edit mask.
		/// </summary>
		[DefaultValue(null)]
		public string EditMask
		{
			get
			{
				return MaskInfo.EditMask;
			}
			set
			{
				MaskInfo.EditMask = value;
				// After a mask change the displayed text is rebuilt, so existing content is
				// reformatted against the new mask.
				_internalTextBox.UpdateText();
			}
		}
		#endregion
		#endregion Input Mask Properites



		#region IMaskInfoHolder Interface Implementation

		void IMaskInfoHolder.Select(int start, int length)
		{
			// After selecting the range, the caret is scrolled into view so the selected mask
			// position is visible.
			this.Select(start, length);
			ScrollToCaret();
		}

		#region IMaskInfoHolder Members

		string IMaskInfoHolder.GetErrorMessage()
		{
			return ErrorInfo.ErrorMessage;
		}

		void IMaskInfoHolder.InternalSetText(string text)
		{
			this.Text = text;
		}

		bool IMaskInfoHolder.IsEditMaskSerialized()
		{
			return true;
		}

		void IMaskInfoHolder.RaiseInvalidInput()
		{
		}

		void IMaskInfoHolder.SetText(string text)
		{
			// Skipping an unchanged assignment avoids raising a TextChanged event for the same
			// text.
			if (this.Text == text)
				return;

			this.Text = text;
		}

		void IMaskInfoHolder.StoredValueChanged()
		{
			// A change to the stored value marks the control as modified and raises ValueChanged.
			Modified = true;
			OnValueChanged(EventArgs.Empty);
		}

		void IMaskInfoHolder.TabToNextControl(bool forward, bool postpone)
		{
			this.TabToNextControl(forward, postpone);
		}

		void IMaskInfoHolder.Update()
		{
			base.Update();
		}

		#endregion

		#endregion IMaskInfoHolder Interface Implementation
	}
}
