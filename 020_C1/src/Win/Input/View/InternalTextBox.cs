using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Utils;
using C1.Win.Input.Validation;

using Keys = System.Windows.Forms.Keys;

namespace C1.Win.Input.View
{
	#region InternalTextBox
	internal partial class InternalTextBox : TextBox, IInternalTextBox
	{
		private ITextBoxView _owner;
		/// <summary>
		/// Resolved from Tag on first use and then cached. A later change to Tag is not picked up
		/// once a non-null owner has been found.
		/// </summary>
		private ITextBoxView Owner
		{
			get
			{
				if (_owner == null)
				{
					_owner = Tag as ITextBoxView;
				}
				return _owner;
			}
		}

		/// <summary>
		/// Indicates if the text modification has been performed after getting focus by the user.
		/// </summary>
		private bool _modifiedAfterGotFocus;

		private bool _failedValidating;
		private bool _internalModified;
		private bool _focusLost = true;

		public InternalTextBox()
		{
		}

		protected ITextBoxHolder Holder
		{
			get;
			private set;
		}

		public virtual void SetHolder(ITextBoxHolder holder)
		{
			Holder = holder;
		}

		/// <summary>
		/// Reads Holder, so SetHolder must be called before any member that depends on value mode.
		/// </summary>
		protected virtual bool IsValueMode
		{
			get
			{
				return !Utils.Util.IsObjectDbNull(Holder.DataSource);
			}
		}
		/// <summary>
		/// In text mode this is the TextBox Modified flag. In value mode it is a tracked flag. The
		/// setter also updates _modifiedAfterGotFocus, which controls the Escape revert.
		/// </summary>
		public bool InternalModified
		{
			get
			{
				if (!IsValueMode)
				{
					return Modified;
				}
				else
				{
					return _internalModified;
				}
			}
			set
			{
				if (_modifiedAfterGotFocus != value)
				{
					_modifiedAfterGotFocus = value;
				}
				if (_internalModified != value)
				{
					_internalModified = value;

				}
			}
		}

		/// <summary>
		/// Gets or sets the disabled state set by signals after binding.
		/// </summary>
		public bool DisabledAfterBinding
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether the current TextBox is in the edit mode.
		/// </summary>
		public bool EditMode
		{
			get;
			private set;
		}

		public virtual void StopEditing()
		{
			EditMode = false;
		}


		public virtual void UpdateText()
		{
			if (!Holder.Initialization)
			{
				if (IsValueMode)
				{
					Holder.Text = Holder.GetInnerValue()?.ToString();
				}
			}
		}

		protected virtual bool UpdateValue()
		{
			return false;
		}

		/// <summary>
		/// Gets or sets the value saved when the edit mode was started.
		/// </summary>
		public object ValueBeforeEdit
		{
			get;
			set;
		}
		public bool ErrorState
		{
			get;
			set;
		}

		public override bool PreProcessMessage(ref Message m)
		{
			if (!IsDisposed)
			{
				// 0x0100 is WM_KEYDOWN. The revert runs only for a plain Escape after a change
				// since focus was gained. It stops editing, restores the saved value, and restarts
				// editing, which clears Modified and saves the value again. The key is consumed
				// only when AcceptsEscape is set; otherwise it continues to the base.
				if (Holder.ShouldHandleEscape() && _modifiedAfterGotFocus &&
					m.Msg == 0x0100 && (Keys)(int)m.WParam == Keys.Escape &&
					ModifierKeys == Keys.None)
				{
					ErrorState = false;

					if (EditMode)
					{
						StopEditing();
						Holder.Value = ValueBeforeEdit;
						StartEditing(true, true);
						UpdateText();
					}
					SelectAll();

					if (Holder.AcceptsEscape)
					{
						return true;
					}
				}
			}
			return base.PreProcessMessage(ref m);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			// Any change of Enabled clears this flag, which lets OnValidating and OnValidated do
			// their work again.
			DisabledAfterBinding = false;

			if (!Enabled && EditMode)
			{
				FinishEditMode();
			}
			// Editing resumes when the control is enabled again while it still holds focus.
			if (Enabled && !EditMode && !_focusLost)
			{
				StartEditing(true, true);
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Entering();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// OnGotFocus only calls Entering when this is set. Focus that comes back after a
			// cancelled validation (which sets it to false) does not start entering again.
			_focusLost = true;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			if (_focusLost)
			{
				Entering();
			}
			base.OnGotFocus(e);
			Owner.OnGotFocus(e);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			if (DisabledAfterBinding == false)
			{
				object oldValueBeforeEdit = ValueBeforeEdit;

				if (!e.Cancel && EditMode && InternalModified)
				{
					// Do not re-validate if default value of IntegerEdit are unchanged
					if (!Object.Equals(0, ValueBeforeEdit) || this.Text != "-")
					{

						// Form may change the validation message internally
						if (!Holder.UpdateValueWithCurrentText())
						{
							// This keeps _modifiedAfterGotFocus through the next Entering, so
							// Escape can still revert after a failed validation.
							_failedValidating = true;
							e.Cancel = true;
						}
					}
				}

				// Records whether this class cancelled, so a cancel that comes from Validating
				// handlers in the base can be told apart.
				bool wasCancel = e.Cancel;

				base.OnValidating(e);

				bool recoverResult = false;
				object validatingBaseEditValue = Holder.Value;
				// A clone, so CheckValidationResult changes a copy and not the holder's ErrorInfo.
				ErrorInfo errorInfo = Holder.ErrorInfo.Clone();
				if (e.Cancel == true && wasCancel == false)
				{
					// check if validation was canceled and if yes, find out if base.OnValidating also canceled event, by reevaluation of condition to cancel
					recoverResult = Holder.CheckValidationResult(ErrorReason.PreValidationError, ref validatingBaseEditValue, errorInfo);
				}

				if (e.Cancel)
				{
					if (errorInfo.CanLoseFocus == true)
					{
						// CanLoseFocus is true.
						// the control loses the focus even if it is confirmed that the value is incorrect.

						e.Cancel = !recoverResult; //yes, then pass event anyway
						Holder.Value = validatingBaseEditValue; //recover base editvalue, because of side-effect in CheckValidationResult
					}

					// ValueBeforeEdit is restored because validation may have changed it. Clearing
					// _focusLost stops OnValidated from ending edit mode while focus is kept.
					ValueBeforeEdit = oldValueBeforeEdit;
					_focusLost = false;

					// Only Controls[0] of an active C1TextBox is checked. Another box left in edit
					// mode is closed.
					Form form = FindForm();
					if (form != null)
					{
						C1TextBox activeC1Control = form.ActiveControl as C1TextBox;
						if (activeC1Control != null)
						{
							InternalTextBox activeControl = activeC1Control.Controls[0] as InternalTextBox;
							if (activeControl != null && activeControl.EditMode && activeControl != this)
							{
								activeControl.FinishEditMode();
							}
						}
					}
				}
			}
		}


		protected override void OnValidated(EventArgs e)
		{
			if (DisabledAfterBinding == false)
			{
				base.OnValidated(e);

				// Edit mode ends only when focus was actually lost, not after a cancelled
				// validation.
				if (_focusLost && EditMode)
				{
					FinishEditMode();
					if (HideSelection)
					{
						Holder.UpdateSelection();
					}
				}
			}
		}

		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged(e);

			// Read-only always ends editing. The text is refreshed only if editing was active.
			if (ReadOnly)
			{
				if (EditMode)
				{
					FinishEditMode();
				}
				else
				{
					StopEditing();
				}
			}
			else if (this.Focused)
			{
				StartEditing(true, true);
			}
		}

		protected override void OnModifiedChanged(EventArgs e)
		{
			if (IsValueMode)
			{
				InternalModified = Modified;
			}
			base.OnModifiedChanged(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			Owner.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Owner.OnMouseLeave(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Owner.OnLostFocus(e);
		}

		#region WinProc
		protected override void WndProc(ref Message m)
		{
			int msg = m.Msg;

			if (msg == WinMessageConstants.WM_SETFOCUS)
			{
				WmSetFocus(ref m);
			}

			base.WndProc(ref m);

			// The placeholder is drawn after the base paint, so it is not painted over. It appears
			// only when the box is unfocused and empty. A disabled box uses the Control colour as
			// background.
			if (msg == WinMessageConstants.WM_PAINT)
			{
				if (!Focused && string.IsNullOrEmpty(Text))
				{
					// Draw the placeholder on the underlying textbox to ensure the correct visibility with ClearButton present.
					if (!string.IsNullOrEmpty(Holder.Placeholder))
					{
						// use graphics for this textbox
						using (Graphics g = CreateGraphics())
						{
							var flags = TextFormatFlags.NoPadding;
							if (Multiline)
							{
								flags |= TextFormatFlags.WordBreak;
							}

							TextRenderer.DrawText(g, Holder.Placeholder, Font, ClientRectangle, SystemColors.GrayText, (Enabled) ? BackColor : SystemColors.Control, flags);
						}
					}
				}
			}
		}
		#endregion

		protected override bool IsInputKey(Keys keyData)
		{
			// Only a parent IView with HandleElementFocus decides keys. Tab goes to it unless
			// AcceptsTab, Enter unless AcceptsReturn, and Escape always. Ctrl+Enter stays an input
			// key when multiline.
			IView container = Parent as IView;
			if (container != null && container.HandleElementFocus)
			{
				switch (keyData)
				{
					case Keys.Tab:
					case Keys.Shift | Keys.Tab:
						if (!AcceptsTab)
						{
							return container.IsInputKey(this, keyData);
						}
						break;
					case Keys.Enter:
						if (!AcceptsReturn)
						{
							return container.IsInputKey(this, keyData);
						}
						break;

					case Keys.Control | Keys.Enter:
						if (Multiline)
						{
							return true;
						}
						break;

					case Keys.Escape:
						return container.IsInputKey(this, keyData);
				}
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Tag is TextBoxElement element)
			{
				element.OnKeyDown(e);
			}

			// Suppressing the key press keeps a Tab that the box does not accept from reaching
			// KeyPress.
			if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Shift | Keys.Tab))
			{
				if (!AcceptsTab)
				{
					e.SuppressKeyPress = true;
				}
			}

			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (Tag is TextBoxElement element)
			{
				element.OnKeyPress(e);
			}
			base.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (Tag is TextBoxElement element)
			{
				element.OnKeyUp(e);
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Starts the edit mode.
		/// </summary>
		/// <param name="clearModified">Specifies whether the Modified flag should be cleared.</param>
		public void StartEditing(bool clearModified = true, bool updateValueBeforeEdit = true)
		{
			// Runs only when not already editing, writable and in value mode. A second call while
			// editing does nothing and keeps the saved value.
			if (EditMode == false && ReadOnly == false && IsValueMode == true)
			{
				if (updateValueBeforeEdit)
				{
					ValueBeforeEdit = Holder.GetInnerValue();
				}
				EditMode = true;

				if (UpdateValue() == false)
				{
					UpdateText();
				}

				if (clearModified)
				{
					Modified = false;
				}
			}
		}

		/// <summary>
		/// Validates text set through code without any focus change. On success it raises Validated
		/// directly, so edit mode is not finished here.
		/// </summary>
		public void ValidateText()
		{
			if (IsValueMode)
			{
				// Text changed through public API but still not validated.
				CancelEventArgs args = new CancelEventArgs();
				object oldValueBeforeEdit = ValueBeforeEdit;

				// Form may change the validation message internally
				if (!Holder.UpdateValueWithCurrentText())
				{
					args.Cancel = true;
				}
				bool wasCancel = args.Cancel;
				base.OnValidating(args);
				if (args.Cancel == true && wasCancel == false)
				{
					object innerValue = Holder.Value;
					ErrorInfo errorInfo = Holder.ErrorInfo.Clone();
					// check if validation was canceled and if yes, find out if base.OnValidating also canceled event, by reevaluation of condition to cancel
					Holder.CheckValidationResult(ErrorReason.PreValidationError, ref innerValue, errorInfo);
				}

				if (args.Cancel)
				{
					ValueBeforeEdit = oldValueBeforeEdit;
				}
				else
				{
					base.OnValidated(EventArgs.Empty);
				}

			}
		}

		/// <summary>
		/// Performs necessary actions on getting focus
		/// </summary>
		private void Entering()
		{
			_focusLost = false;

			// Modified is kept on entry. Only a change made since focus decides the Escape revert.
			StartEditing(false, true);
			if (!_failedValidating)
			{
				_modifiedAfterGotFocus = false;
			}
			_failedValidating = false;

			Holder.UpdateSelection();
		}

		private void FinishEditMode()
		{
			StopEditing();
			UpdateText();
			ErrorState = false;
		}

		bool IInternalTextBox.CausesValidation
		{
			get { return CausesValidation; }
			set
			{
				CausesValidation = value;
			}
		}

		object IInternalTextBox.Tag
		{
			get { return Tag; }
			set { Tag = value; }
		}
	}
	#endregion
}
