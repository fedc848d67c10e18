/*
 * Renders a check-style control, either as a plain glyph beside text or as a push button, from one
 * icon panel and a set of named styles. ApplyStyle fills named styles ("Default", "Hot", "Glyph",
 * and so on) from a CheckBoxBaseStyles object. GetActualStyle picks one of them from the current
 * enabled, pressed, hot, checked and default flags, and UpdateStyle copies that choice into the
 * dynamic style being drawn. The Appearance property switches the root style between "Button" and
 * "Normal" and hides the icon panel in button mode. CheckAlign moves the icon panel's dock and its
 * inner alignment.
 */
namespace C1.Win.Input.View
{
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using C1.Framework;
	using C1.Win.Input.Styles;
	using C1.Win.Themes;

	/// <summary>
	/// Base for views whose checked state is supplied by a subclass through the abstract Checked
	/// property.
	/// </summary>
	abstract class CheckBoxBaseView : ButtonBaseView, ICheckBoxBaseView
	{
		#region ** fields

		/// <summary>
		/// Starts as default(ContentAlignment), which is 0 and matches no named member, so the
		/// first assignment of any real alignment passes the change check in CheckAlign.
		/// </summary>
		private ContentAlignment _checkAlign;
		/// <summary>
		/// Holds the check glyph; created once, re-docked by SetAlignmentLayout and refilled by
		/// SetIcon.
		/// </summary>
		private readonly Framework.StackPanel _iconPanel;
		private Appearance _appearance;

		#endregion

		#region ** ctor

		/// <summary>
		/// The icon panel starts docked left with 2 units of padding; RescaleConstantsForDpi later
		/// rescales that same 2.
		/// </summary>
		protected CheckBoxBaseView()
		{
			_iconPanel = new Framework.StackPanel()
			{
				Style = new Framework.Style { Padding = new Framework.Thickness(2) }
			};
			AddChild(_iconPanel, DockStyle.Left);
		}
		#endregion

		public override void Dispose()
		{
			base.Dispose();
			// The icon panel's own children and style are released after the base view has been
			// disposed.
			_iconPanel.ClearChildren();
			_iconPanel.Style?.Dispose();
		}

		#region ** ICheckBoxBaseView Members

		public ContentAlignment CheckAlign
		{
			get { return _checkAlign; }
			set
			{
				// Re-docking and marking dirty happen only on a real change, so assigning the same
				// value again does no layout work.
				if (_checkAlign != value)
				{
					_checkAlign = value;
					SetAlignmentLayout(value);
					SetDirty(true, true);
				}
			}
		}

		public Appearance Appearance
		{
			get { return _appearance; }
			set
			{
				// There is no change check here, so every assignment updates visibility and, when
				// a style exists, renames it and invalidates.
				_appearance = value;
				_iconPanel.Visible = _appearance == Appearance.Normal;
				if (Style != null)
				{
					Style.Name = Appearance == Appearance.Button 
						? "Button" 
						: "Normal";
					Invalidate();
				}
			}
		}

		protected override Framework.Style GetActualStyle(string name)
		{
			// Button priority: disabled, then pressed or checked, then hot, then default button,
			// else "Default". For example, an enabled checked control under the mouse gets
			// "HotPressed", so a checked toggle button stays drawn as pressed.
			if (name == "Button")
			{
				var style = GetStyle("Default");
				if (!IsEnabled)
					style = GetStyle("Disabled");
				else if (IsPressed || Checked)
					style = GetStyle(IsHot ? "HotPressed" : "Pressed");
				else if (IsHot)
					style = GetStyle("Hot");
				else if (this.IsDefault)
					style = GetStyle("IsDefault");
				return style;
			}
			// Plain mode styles only the text, so the only state it reads is enabled.
			if (name == "Normal")
				return GetStyle(IsEnabled ? "Text" : "TextDisabled");
			// Glyph priority: disabled, then pressed and hot, then pressed, then hot, else
			// "Glyph". Pressed without the mouse over it gives "GlyphPressed".
			if (name == "BackIcon")
			{
				var style = GetStyle("Glyph");
				if (!IsEnabled)
					style = GetStyle("GlyphDisabled");
				else if (IsPressed && IsHot)
					style = GetStyle("GlyphHotPressed");
				else if (IsPressed)
					style = GetStyle("GlyphPressed");
				else if (IsHot)
					style = GetStyle("GlyphHot");
				return style;
			}
			if (name == "FrontIcon")
			{
				var style = GetStyle("Glyph");
				if (!IsEnabled)
					style = GetStyle("GlyphDisabled");
				else if (IsPressed && IsHot)
					style = GetStyle("GlyphHotPressed");
				else if (IsPressed)
					style = GetStyle("GlyphPressed");
				else if (IsHot)
					style = GetStyle("GlyphHot");
				return style;
			}
			// Any other name returns null; UpdateStyle calls this method only with the four names
			// handled above.
			return null;
		}

		protected override bool UpdateStyle(Framework.DynamicStyle ds, Element targetElement)
		{
			// Both root style names take brush, border, colors and the host control's background
			// image from the state style chosen above.
			if (ds.Name == "Button" || ds.Name == "Normal")
			{
				var style = GetActualStyle(ds.Name);
				ds.BackBrushProvider = style.BackBrushProvider;
				ds.Border = style.Border;
				ds.BorderBrush = style.BorderBrush;
				ds.ForeColor = style.ForeColor;
				ds.BackImage = HostControl?.BackgroundImage;
				return true;
			}
			if (ds.Name == "BackIcon")
			{
				var style = GetActualStyle(ds.Name);
				// The back layer of a composite icon is tinted with the state style's BackColor,
				// so it contrasts with the front layers below, which take ForeColor.
				ds.ForeColor = style.BackColor;
				return true;
			}
			if (ds.Name == "FrontIcon")
			{
				var style = GetActualStyle(ds.Name);
				ds.ForeColor = style.ForeColor;
				return true;
			}
			// Names not handled here, returned true for above, go to the base view.
			return base.UpdateStyle(ds, targetElement);
		}
		#endregion

		#region ** private

		private void SetAlignmentLayout(ContentAlignment alignment)
		{
			// First choose where the panel docks: the left and right columns dock left or right,
			// while the center column docks top, fill or bottom by row. The panel is removed
			// before it is re-added so it is never docked twice.
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					Children.Remove(_iconPanel);
					AddChild(_iconPanel, DockStyle.Left);
					break;
				case ContentAlignment.MiddleCenter:
					Children.Remove(_iconPanel);
					AddChild(_iconPanel, DockStyle.Fill);
					break;
				case ContentAlignment.TopCenter:
					Children.Remove(_iconPanel);
					AddChild(_iconPanel, DockStyle.Top);
					break;
				case ContentAlignment.BottomCenter:
					Children.Remove(_iconPanel);
					AddChild(_iconPanel, DockStyle.Bottom);
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					Children.Remove(_iconPanel);
					AddChild(_iconPanel, DockStyle.Right);
					break;
			}
			// Then align the glyph inside the panel; for example BottomRight docks right with
			// vertical and horizontal alignment both Far. A value outside the nine cases changes
			// neither dock nor alignment.
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
					_iconPanel.Style.VerticalAlignment = Alignment.Near;
					_iconPanel.Style.HorizontalAlignment = Alignment.Near;
					break;
				case ContentAlignment.TopCenter:
					_iconPanel.Style.VerticalAlignment = Alignment.Near;
					_iconPanel.Style.HorizontalAlignment = Alignment.Center;
					break;
				case ContentAlignment.TopRight:
					_iconPanel.Style.VerticalAlignment = Alignment.Near;
					_iconPanel.Style.HorizontalAlignment = Alignment.Far;
					break;
				case ContentAlignment.MiddleLeft:
					_iconPanel.Style.VerticalAlignment = Alignment.Center;
					_iconPanel.Style.HorizontalAlignment = Alignment.Near;
					break;
				case ContentAlignment.MiddleCenter:
					_iconPanel.Style.VerticalAlignment = Alignment.Center;
					_iconPanel.Style.HorizontalAlignment = Alignment.Center;
					break;
				case ContentAlignment.MiddleRight:
					_iconPanel.Style.VerticalAlignment = Alignment.Center;
					_iconPanel.Style.HorizontalAlignment = Alignment.Far;
					break;
				case ContentAlignment.BottomLeft:
					_iconPanel.Style.VerticalAlignment = Alignment.Far;
					_iconPanel.Style.HorizontalAlignment = Alignment.Near;
					break;
				case ContentAlignment.BottomCenter:
					_iconPanel.Style.VerticalAlignment = Alignment.Far;
					_iconPanel.Style.HorizontalAlignment = Alignment.Center;
					break;
				case ContentAlignment.BottomRight:
					_iconPanel.Style.VerticalAlignment = Alignment.Far;
					_iconPanel.Style.HorizontalAlignment = Alignment.Far;
					break;
			}
		}
		#endregion

		#region ** overrides

		/// <summary>
		/// Builds every named style that GetActualStyle looks up; it assumes the style passed in is
		/// a CheckBoxBaseStyles.
		/// </summary>
		public override void ApplyStyle(BaseStyle style)
		{
			base.ApplyStyle(style);
			var cbbs = style as CheckBoxBaseStyles;
			Style.Padding = cbbs.Padding;
			Style.Margins = cbbs.Margins;
			Style.Font = cbbs.Font;
			
			// The root style's name and border follow the current Appearance, so the view draws in
			// the right mode right after a theme is applied.
			if (Appearance == Appearance.Button)
			{
				Style.Name = "Button";
				Style.Border = cbbs.Button.Border;
			}
			else
			{
				Style.Name = "Normal";
				Style.Border = cbbs.Normal.Border;
			}

			ScaleToDeviceDPI(Style);

			var style1 = this.CreateStyle("Default");
			cbbs.Button.Default.ApplyToStyle(style1);
			style1.Border = cbbs.Button.Border;
			this.ScaleToDeviceDPI(style1);

			var style2 = this.CreateStyle("Hot");
			cbbs.Button.Hot.ApplyToStyle(this.CreateStyle("Hot"));
			style2.Border = cbbs.Button.Border;
			this.ScaleToDeviceDPI(style2);

			var style3 = this.CreateStyle("Pressed");
			cbbs.Button.Pressed.ApplyToStyle(this.CreateStyle("Pressed"));
			style3.Border = cbbs.Button.Border;
			this.ScaleToDeviceDPI(style3);

			var style4 = this.CreateStyle("HotPressed");
			cbbs.Button.HotPressed.ApplyToStyle(this.CreateStyle("HotPressed"));
			style4.Border = cbbs.Button.Border;
			this.ScaleToDeviceDPI(style4);

			var style5 = this.CreateStyle("Disabled");
			cbbs.Button.Disabled.ApplyToStyle(this.CreateStyle("Disabled"));
			style5.Border = cbbs.Button.Border;
			this.ScaleToDeviceDPI(style5);

			// The default-button style is scaled before its border is set, and that border is
			// derived from the already scaled root style. Its border color is copied from "Hot",
			// which must be created earlier in this method.
			var style6 = this.CreateStyle("IsDefault");
			cbbs.Button.Default.ApplyToStyle(style6);
			this.ScaleToDeviceDPI(style6);
			style6.Border = this.GetIsDefaultBorder(this.Style);
			style6.BorderColor = this.GetStyle("Hot").BorderColor;

			// Text and glyph styles are applied without DPI scaling here.
			cbbs.Normal.Text.ApplyToStyle(this.CreateStyle("Text"));
			cbbs.Normal.TextDisabled.ApplyToStyle(this.CreateStyle("TextDisabled"));

			cbbs.Normal.Glyph.ApplyToStyle(this.CreateStyle("Glyph"));
			cbbs.Normal.GlyphHot.ApplyToStyle(this.CreateStyle("GlyphHot"));
			cbbs.Normal.GlyphPressed.ApplyToStyle(this.CreateStyle("GlyphPressed"));
			cbbs.Normal.GlyphHotPressed.ApplyToStyle(this.CreateStyle("GlyphHotPressed"));
			cbbs.Normal.GlyphDisabled.ApplyToStyle(this.CreateStyle("GlyphDisabled"));
		}
		#endregion

		#region ** methods

		protected void SetIcon(C1Icon icon)
		{
			// Clears the previous glyph, so the panel only ever shows the latest icon.
			_iconPanel.ClearChildren();
			var elem = IconElement.CreateElement(icon);
			// Composite icons are layered: each part takes the composite's size so the layers line
			// up. The first child element is named "BackIcon" and every later one "FrontIcon", and
			// UpdateStyle colors the two kinds differently.
			if (icon is C1CompositeIcon compositeIcon)
			{
				foreach (C1Icon elemIcon in compositeIcon.Icons)
				{
					elemIcon.Size = icon.Size;
				}
				
				var firstElement = elem.Children[0];

				firstElement.Style = new Framework.Style(firstElement)
				{
					Name = "BackIcon"
				};

				foreach (Framework.Element childElement in elem.Children.Cast<Element>().Skip(1))
				{
					childElement.Style = new Framework.Style(childElement)
					{
						Name = "FrontIcon"
					};
				}
			}
			_iconPanel.Children.Add(elem);
		}
		#endregion

		#region ** IButtonBaseView Members

		/// <summary>
		/// Gets or sets whether the checkbox is pressed.
		/// </summary>
		bool IButtonBaseView.IsPressed
		{
			get
			{
				return IsPressed;
			}
			set
			{
				IsPressed = value;
			}
		}

		void IButtonBaseView.Invalidate()
		{
			Invalidate();
		}
		#endregion

		/// <summary>
		/// Read by GetActualStyle so that a checked control in button mode uses the pressed styles.
		/// </summary>
		protected abstract bool Checked { get; }

	#region ** IInputView Members

	void IInputView.RescaleConstantsForDpi(int deviceDpi)
	{
		// The one-argument interface call goes straight to the base implementation and does not
		// reset the icon padding.
		base.RescaleConstantsForDpi(deviceDpi);
	}

	#endregion

		/// <inheritdoc />
		public override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			// Padding is recomputed from the fixed base of 2 for the new DPI rather than from the
			// current value, so repeated rescaling does not compound.
			_iconPanel.Style.Padding = ScaleToDPI(new Framework.Thickness(2), deviceDpiNew);
		}
	}
}
