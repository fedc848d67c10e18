/*
 * Hosts an InternalTextBox inside a view element and keeps its read-only state, colors, font and
 * size in step with the owning ITextBoxView.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Framework;
using C1.Win.Input.Validation;

namespace C1.Win.Input.View
{
	#region InputTextBoxElement
	/// <summary>
	/// This InputTextBoxElement is based on TextBoxElement.
	/// </summary>
	internal class InputTextBoxElement : TextBoxElement, IInputTextElement
	{
		private bool _deferredReadOnly;
		private IInternalTextBox _textBox;
		
		internal InputTextBoxElement(ITextBoxView owner)
		{
			Style = new C1.Framework.Style();
			Owner = owner;
			// Tag links the inner text box back to the owner; InternalTextBox reads it back as its
			// ITextBoxView.
			_textBox = (IInternalTextBox)Control;
			_textBox.Tag = owner;
			HitTestable = true;
		}
		
		protected override TextBox CreateTextBoxControl()
		{
			return new InternalTextBox();
		}
		
		internal ITextBoxView Owner { get; }
		
		public bool ReadOnly
		{
			// Returns the requested value, which can differ from TextBox.ReadOnly while the owner
			// is disabled.
			get { return _deferredReadOnly; }
			set
			{
				if (_deferredReadOnly != value)
				{
					_deferredReadOnly = value;
					// While the owner is disabled the box stays read-only; ApplyStyle combines
					// both flags later.
					if (Owner.IsEnabled)
						TextBox.ReadOnly = value;
				}
			}
		}
		
		public Element GetElement()
		{
			return this;
		}

		TextBox IInputTextElement.TextBox
		{
			get { return TextBox; }
		}

		Style IInputTextElement.Style
		{
			get { return Style; }
		}

		Rectangle IInputTextElement.Bounds
		{
			get { return Bounds; }
		}

		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				if (AutoSize)
				{
					Style style = RenderStyle;
					Rectangle rc = Rectangle.Empty;
					// The size is measured from eight zero characters and then inflated by the
					// style's spacing, so the auto-size width does not follow the current text.
					rc.Size = Measure(style, g, "00000000", -1);
					rc = style.Inflate(rc);
					SetSize(rc.Size);
				}
				SetDirty(false);
			}
		}
		
		public override void UpdateControlBounds()
		{
			// Records whether the control had a parent before the base call. Focus moves to the
			// control only on the call that first attaches it while the owner is focused.
			bool isVisited = Control.Parent != null;

			base.UpdateControlBounds();

			ApplyStyle();
			if (Owner.Focused && !isVisited && Control.Parent != null)
				Control.Focus();
		}
		
		public override void ApplyStyle()
		{
			TextBox textBox = TextBox;
			if (Owner != null && textBox != null)
			{
				bool isEnabled = Owner.IsEnabled;

				textBox.ReadOnly = !isEnabled || _deferredReadOnly;
				// The alpha channel is forced to 255, so the text box always gets opaque colors.
				textBox.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
				textBox.BackColor = Color.FromArgb(255, GetBackColor(this));
				// The SettingFont flag blocks re-entry while the font is being assigned.
				if (!SettingFont)
				{
					SettingFont = true; 
					
					textBox.Font = GetFont(this);
					
					SettingFont = false;
				}
				
				UpdateAlignment();
			}
		}

		public override void OnGotFocus(EventArgs e)
		{
		}

		public override void OnLostFocus(EventArgs e)
		{
		}

		public override void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
		}
	}
	#endregion
}
