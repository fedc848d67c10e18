/*
 * Draws a numeric edit box with up and down buttons docked on its right and resolves the style of
 * the text area and of each button from their state. The constructor builds the two-row button
 * grid, and the element clicks are re-raised as UpButtonClick and DownButtonClick with the view as
 * sender. GetTextElement creates the element kept in _textElement; ApplyStyle and the
 * GetActualStyle overloads read it, so they rely on that call having run first. ApplyStyle fills
 * named state styles from a NumericEditStyles theme, and UpdateStyle copies the chosen one into
 * the dynamic style for "TextBox", "UpButton" or "DownButton".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	/// <summary>
	/// This NumericEditView is based on TextBoxView.
	/// </summary>
	internal class NumericEditView : TextBoxViewBase, INumericEditView, ITextBoxView
	{
		#region Fields
		private InputTextBoxElement _textElement;
		private C1.Framework.GridPanel _buttonsPanel;
		private C1.Framework.ButtonElement _upButton;
		private C1.Framework.ButtonElement _downElement;
		#endregion
		
		#region .ctor
		/// <summary>
		/// Initializes instance.
		/// </summary>
		public NumericEditView()
		{
            // Both arrows use the ArrowDown glyph size, so the two buttons match.
            C1PathIcon arrowUp = Utils.Glyphs.ArrowUp;
            arrowUp.Size = Utils.Consts.ArrowDown_GlyphSize;
            _upButton = new C1.Framework.ButtonElement();
			_upButton.Children.Add(C1.Framework.IconElement.CreateElement(arrowUp));
			_upButton.Click += new System.EventHandler(UpButton_Click);

			C1PathIcon arrowDown = Utils.Glyphs.ArrowDown;
            arrowDown.Size = Utils.Consts.ArrowDown_GlyphSize;
            _downElement = new C1.Framework.ButtonElement();
			_downElement.Children.Add(C1.Framework.IconElement.CreateElement(arrowDown));
			_downElement.Click += new System.EventHandler(DownElement_Click);

			// The grid has one column and two rows. The up button sits in row 0 and the down
			// button in row 1, so they stack vertically at the right edge.
			_buttonsPanel = new C1.Framework.GridPanel();
			_buttonsPanel.Columns.Add();
			_buttonsPanel.Rows.Add();
			_buttonsPanel.Rows.Add();
			_buttonsPanel[0, 0].Element = _upButton;
			_buttonsPanel[1, 0].Element = _downElement;
			
			AddChild(_buttonsPanel, DockStyle.Right);
		}
		#endregion
		
		#region Events

		public event EventHandler DownButtonClick;

		/// <summary>
		/// Re-raises the element click with the view as sender; nothing happens when no handler is
		/// attached.
		/// </summary>
		private void DownElement_Click(object sender, EventArgs e)
		{
			if (DownButtonClick != null)
			{
				DownButtonClick(this, e);
			}
		}
		
		public event EventHandler UpButtonClick;

		/// <summary>
		/// Same forwarding as the down button, for UpButtonClick.
		/// </summary>
		private void UpButton_Click(object sender, EventArgs e)
		{
			if (UpButtonClick != null)
			{
				UpButtonClick(this, e);
			}
		}
		#endregion Events
		
		#region Protected Methods -------------------------------------------------------------------------------

		/// <summary>
		/// Gets text element for the Input NumericEdit control
		/// </summary>
		/// <returns>IInputTextElement</returns>
		protected override IInputTextElement GetTextElement()
		{
			// Each call creates a new element and replaces the stored one.
			_textElement = new InputNumericEditElement(this);
			return _textElement;
		}
		#endregion Protected Methods ---------------------------------------------------------------------------
		
		#region Public methods
		/// <summary>
		/// Applies the appropriate style to the current NumericEdit instance.
		/// </summary>
		/// <param name="style">Instance of Style to apply</param>
		public override void ApplyStyle( BaseStyle style )
		{
			base.ApplyStyle(style);
			
			// The theme is read through this cast without a check, so callers pass a
			// NumericEditStyles instance.
			NumericEditStyles NumericEditStyles = style as NumericEditStyles;

			// If this is the first time, let's create the associated styles:
			Style.Name = "TextBox"; // To conform to Designer
			
			Style.Font = NumericEditStyles.Font;
			Style.Border = NumericEditStyles.Border;
			
			if (_textElement.Style == null)
			{
				_textElement.Style = new Style() { Name = "TextArea" }; // To conform to Designer
			}
			
			// The text element keeps only the vertical margins and padding, because left and right
			// are set to 0. If the theme has Left 4 and Right 4, the text element gets 0 on both
			// sides, while Top and Bottom stay as given.
			Thickness padding = NumericEditStyles.Margins;
			padding.Right = 0;
			padding.Left = 0;
			_textElement.Style.Margins = padding;
			
			padding = NumericEditStyles.Padding;
			padding.Right = 0;
			padding.Left = 0;
			_textElement.Style.Padding = padding;

			if (IconPanel.Style == null)
			{
				IconPanel.Style = new Style() { Name = "IconPanel" }; // To conform to Designer
			}
			// The icon panel keeps its left spacing but drops the right one, so Left 4 and Right 4
			// become Left 4 and Right 0. No right spacing is added between the icon panel and the
			// text area.
			padding = NumericEditStyles.Margins;
			padding.Right = 0;
			IconPanel.Style.Margins = padding;

			padding = NumericEditStyles.Padding;
			padding.Right = 0;
			IconPanel.Style.Padding = padding;
			
			// Default
			Style styleDefault = CreateStyle("Default");
			// CreateStyle returns the stored entry when the name already exists, so later calls
			// refill these same objects. Every text state style takes the theme border.
			NumericEditStyles.Default.ApplyToStyle(styleDefault);
			styleDefault.Border = NumericEditStyles.Border;
			
			// Hot
			Style styleHot = CreateStyle("Hot");
			NumericEditStyles.Hot.ApplyToStyle(styleHot);
			styleHot.Border = NumericEditStyles.Border;
			
			// Focused
			Style styleFocused = CreateStyle("Focused");
			NumericEditStyles.Focused.ApplyToStyle(styleFocused);
			styleFocused.Border = NumericEditStyles.Border;
			
			// Disabled
			Style styleDisabled = CreateStyle("Disabled");
			NumericEditStyles.Disabled.ApplyToStyle(styleDisabled);
			styleDisabled.Border = NumericEditStyles.Border;
			
			// Readonly
			Style styleReadonly = CreateStyle("Readonly");
			NumericEditStyles.Readonly.ApplyToStyle(styleReadonly);
			styleReadonly.Border = NumericEditStyles.Border; 

			// HotReadonly
			Style styleHotReadonly = CreateStyle("HotReadonly");
			// Uses the read-only colors with the Hot border color, so a read-only box still shows
			// hover. This relies on styleHot having been filled above.
			NumericEditStyles.Readonly.ApplyToStyle(styleHotReadonly);
			styleHotReadonly.BorderColor = styleHot.BorderColor;
			styleHotReadonly.Border = NumericEditStyles.Border;
			
			// FocusedReadonly
			Style styleFocusedReadonly = CreateStyle("FocusedReadonly");
			// Likewise takes the Focused border color, read from styleFocused above.
			NumericEditStyles.Readonly.ApplyToStyle(styleFocusedReadonly);
			styleFocusedReadonly.BorderColor = styleFocused.BorderColor;
			styleFocusedReadonly.Border = NumericEditStyles.Border;
			
			// Buttons

			if (_upButton.Style == null)
			{
				// The style is created only on the first call; later calls reconfigure it in
				// place.
				_upButton.Style = new Style(_upButton) { Name = "UpButton" }; // To conform to Designer
			}
			_upButton.Style.HorizontalAlignment = Alignment.Center;
			_upButton.Style.VerticalAlignment = Alignment.Center;
			// The up and down buttons get different border sides, set by these Thickness values.
			// This scaled border is copied into every UpButton state style below.
			_upButton.Style.Border = ScaleToDeviceDPI(new Thickness(1, 0, 0, 1));
			_upButton.Style.Padding = ScaleToDeviceDPI(Utils.Consts.NumericEdit_Item_Padding);

			// UpButtonDefault
			Style styleUpButtonDefault = CreateStyle("UpButtonDefault");
			// The five up-button states take their colors from the theme's Button sub-styles and
			// keep the up button's own border.
			NumericEditStyles.Button.Default.ApplyToStyle(styleUpButtonDefault);
			styleUpButtonDefault.Border = _upButton.Style.Border;

			// UpButtonHot
			Style styleUpButtonHot = CreateStyle("UpButtonHot");
			NumericEditStyles.Button.Hot.ApplyToStyle(styleUpButtonHot);
			styleUpButtonHot.Border = _upButton.Style.Border;
			
			// UpButtonPressed
			Style styleUpButtonPressed = CreateStyle("UpButtonPressed");
			NumericEditStyles.Button.Pressed.ApplyToStyle(styleUpButtonPressed);
			styleUpButtonPressed.Border = _upButton.Style.Border;

			// UpButtonHotPressed
			Style styleUpButtonHotPressed = CreateStyle("UpButtonHotPressed");
			NumericEditStyles.Button.HotPressed.ApplyToStyle(styleUpButtonHotPressed);
			styleUpButtonHotPressed.Border = _upButton.Style.Border;

			// UpButtonDisabled
			Style styleUpButtonDisabled = CreateStyle("UpButtonDisabled");
			NumericEditStyles.Button.Disabled.ApplyToStyle(styleUpButtonDisabled);
			styleUpButtonDisabled.Border = _upButton.Style.Border;

			// Same setup as the up button, with its own border; the DownButton state styles copy
			// that border.
			if (_downElement.Style == null)
			{
				_downElement.Style = new Style(_downElement) { Name = "DownButton" }; // To conform to Designer
			}
			_downElement.Style.HorizontalAlignment = Alignment.Center;
			_downElement.Style.VerticalAlignment = Alignment.Center;
			_downElement.Style.Border = ScaleToDeviceDPI(new Thickness(1, 1, 0, 0));
			_downElement.Style.Padding = ScaleToDeviceDPI(Utils.Consts.NumericEdit_Item_Padding);

			// DownButtonDefault
			Style styleDownButtonDefault = CreateStyle("DownButtonDefault");
			NumericEditStyles.Button.Default.ApplyToStyle(styleDownButtonDefault);
			styleDownButtonDefault.Border = _downElement.Style.Border;

			// DownButtonHot
			Style styleDownButtonHot = CreateStyle("DownButtonHot");
			NumericEditStyles.Button.Hot.ApplyToStyle(styleDownButtonHot);
			styleDownButtonHot.Border = _downElement.Style.Border;

			// DownButtonPressed
			Style styleDownButtonPressed = CreateStyle("DownButtonPressed");
			NumericEditStyles.Button.Pressed.ApplyToStyle(styleDownButtonPressed);
			styleDownButtonPressed.Border = _downElement.Style.Border;

			// DownButtonHotPressed
			Style styleDownButtonHotPressed = CreateStyle("DownButtonHotPressed");
			NumericEditStyles.Button.HotPressed.ApplyToStyle(styleDownButtonHotPressed);
			styleDownButtonHotPressed.Border = _downElement.Style.Border;

			// DownButtonDisabled
			Style styleDownButtonDisabled = CreateStyle("DownButtonDisabled");
			NumericEditStyles.Button.Disabled.ApplyToStyle(styleDownButtonDisabled);
			styleDownButtonDisabled.Border = _downElement.Style.Border;
		}
		
		/// <summary>
		/// Gets the special Style for the inner TextBox for the given state.
		/// </summary>
		/// <param name="name">State name</param>
		/// <returns>Style for the inner TextBox</returns>
		protected override Style GetActualStyle(string name)
		{
			// Priority runs disabled, then focused, then hot, then read-only, then default;
			// focused and hot each have a read-only variant. An enabled, unfocused, hot, read-only
			// box gets "HotReadonly". Any other name returns null.
			if (name == "TextBox")
			{
				Style style = GetStyle("Default");
				if (!IsEnabled)
					style = GetStyle("Disabled");
				else if (_textElement.TextBox.Focused)
					style = _textElement.TextBox.ReadOnly ? GetStyle("FocusedReadonly") : GetStyle("Focused");
				else if (IsHot)
					style = _textElement.TextBox.ReadOnly ? GetStyle("HotReadonly") : GetStyle("Hot");
				else if (_textElement.TextBox.ReadOnly)
					style = GetStyle("Readonly");

				return style;
			}
			return null;
		}
		
		/// <summary>
		/// Gets the special hosted Elements Style for the inner TextBox for the given state.
		/// </summary>
		/// <param name="name">State name</param>
		/// <param name="targetElement">Target Element for which to get Style</param>
		/// <returns>Style for the inner TextBox</returns>
		protected override Style GetActualStyle(string name, Element targetElement)
		{
			// A button shows as disabled when the view is disabled or the text box is read-only,
			// whatever the button's own state. Otherwise the choice runs hot-and-pressed, pressed,
			// hot, then default, using the flags on targetElement. For example, a pressed button
			// with the pointer moved off it gets "DownButtonPressed".
			if (name == "DownButton")
			{
				Style style = GetStyle("DownButtonDefault");
				if (!IsEnabled || _textElement.TextBox.ReadOnly)
					style = GetStyle("DownButtonDisabled");
				else if (targetElement.IsHot && targetElement.IsPressed)
					style = GetStyle("DownButtonHotPressed");
				else if (targetElement.IsPressed)
					style = GetStyle("DownButtonPressed");
				else if (targetElement.IsHot)
					style = GetStyle("DownButtonHot");

				return style;
			}
			else if (name == "UpButton")
			{
				// Uses the same rules as the down button, with the UpButton styles.
				Style style = GetStyle("UpButtonDefault");
				if (!IsEnabled || _textElement.TextBox.ReadOnly)
					style = GetStyle("UpButtonDisabled");
				else if (targetElement.IsHot && targetElement.IsPressed)
					style = GetStyle("UpButtonHotPressed");
				else if (targetElement.IsPressed)
					style = GetStyle("UpButtonPressed");
				else if (targetElement.IsHot)
					style = GetStyle("UpButtonHot");

				return style;
			}
			return base.GetActualStyle(name, targetElement);
		}
		#endregion
		
		#region Internal methods
		protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
		{
			if (ds.Name == "TextBox")
			{
				// The text area uses the one-argument lookup because its state comes from the view
				// and the text box. The buttons below pass targetElement, so each button's own hot
				// and pressed flags decide its look.
				Style style = GetActualStyle(ds.Name);
				ds.BackBrushProvider = style.BackBrushProvider;
				ds.ForeColor = style.ForeColor;
				ds.Border = style.Border;
				ds.BorderBrush = style.BorderBrush;
				// Returning true marks the style as handled; other names go to the base.
				return true;
			}
			else if (ds.Name == "UpButton" || ds.Name == "DownButton")
			{
				Style style = GetActualStyle(ds.Name, targetElement);
				ds.BackBrushProvider = style.BackBrushProvider;
				ds.ForeColor = style.ForeColor;
				ds.Border = style.Border;
				ds.BorderBrush = style.BorderBrush;
				return true;
			}
			return base.UpdateStyle(ds, targetElement);
		}
		#endregion
		
		#region ITextBoxView -----------------------------------------
		/// <summary>
		/// These explicit interface members forward to the base view, so callers working through
		/// ITextBoxView see the same hot, focus and repaint state.
		/// </summary>
		bool ITextBoxView.IsHot
		{
			get { return base.IsHot; }
			set { base.IsHot = value; }
		}

		bool ITextBoxView.Focused
		{
			get { return base.Focused; }
		}

		void ITextBoxView.Invalidate()
		{
			base.Invalidate();
		}
		#endregion ITextBoxView --------------------------------------

		#region IInputView Members

		void IInputView.RescaleConstantsForDpi(int deviceDpi)
		{
			base.RescaleConstantsForDpi(deviceDpi);
		}

		#endregion
	}
}
