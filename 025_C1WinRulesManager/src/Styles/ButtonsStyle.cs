using System.ComponentModel;
using System.Drawing.Design;
using C1.Win.Themes;
using C1.Win.RulesManager.Localization;

namespace C1.Win.RulesManager.Styles
{
	/// <summary>
	/// Represents the Buttons appearance for state.
	/// </summary>
	public class ButtonsStyle : BaseC1FrameworkStyle
	{
		/// <summary>
		/// Top-level container for every button-like style in the rules manager, each registered as
		/// a styled property.
		/// </summary>
		internal ButtonsStyle(BaseThemeProvider provider) : base(provider, "ButtonsStyle",
			new StyledPropertyInfo("SplitButton", typeof(ButtonElementStyle)),
			new StyledPropertyInfo("AcceptButton", typeof(ButtonElementStyle)),
			new StyledPropertyInfo("CancelButton", typeof(ButtonElementStyle)),
			new StyledPropertyInfo("ImageButton", typeof(ClickableElementStyle)),
			new StyledPropertyInfo("CheckBox", typeof(ClickableElementStyle)),
			new StyledPropertyInfo("AddRuleButton", typeof(ButtonElementStyle)),
			new StyledPropertyInfo("TabButton", typeof(ButtonElementStyle))
		)
		{
			// All child theme paths are built from this root.
			Root = @"C1RulesManager\C1RulesManagerStyles\Buttons";
			// Each child's default resolves lazily through DefaultInternal, so it always reads
			// from the current default theme.
			SplitButton = new ButtonElementStyle(provider, "SplitButton" + Name, Root + "\\SplitButton",
				() => DefaultInternal.SplitButton);
			AcceptButton = new ButtonElementStyle(provider, "AcceptButton" + Name, Root + "\\AcceptButton",
				() => DefaultInternal.AcceptButton);
			CancelButton = new ButtonElementStyle(provider, "CancelButton" + Name, Root + "\\CancelButton",
				() => DefaultInternal.CancelButton);
			ImageButton = new ClickableElementStyle(provider, "ImageButton" + Name, Root + "\\ImageButton",
				() => DefaultInternal.ImageButton);
			CheckBox = new ClickableElementStyle(provider, "CheckBox" + Name, Root + "\\CheckBox",
				() => DefaultInternal.CheckBox);
			AddRuleButton = new ButtonElementStyle(provider, "AddRuleButton" + Name, Root + "\\AddRuleButton",
				() => DefaultInternal.AddRuleButton);
			TabButton = new ButtonElementStyle(provider, "TabButton" + Name, Root + "\\TabButton",
				() => DefaultInternal.TabButton);
		}

		/// <summary>
		/// Gets the ButtonElementStyle containing display attributes that determine the
		/// general appearance of the SplitButton elements on the screen.
		/// </summary>
		[C1Description("Style.SplitButton", "The ButtonElementStyle containing display attributes that determine the general appearance of the SplitButton elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonElementStyle SplitButton
		{
			get { return (ButtonElementStyle)GetProperty("SplitButton"); }
			set { SetProperty(value, "SplitButton"); }
		}
		internal bool ShouldSerializeSplitButton()
		{
			// A child button style is serialized only when it is no longer at its defaults.
			return !SplitButton.IsDefault;
		}
		internal void ResetSplitButton()
		{
			(SplitButton).Reset();
		}

		/// <summary>
		/// Gets the ButtonElementStyle containing display attributes that determine the
		/// general appearance of the AcceptButton elements on the screen.
		/// </summary>
		[C1Description("Style.ButtonElementStyle", "The ButtonElementStyle containing display attributes that determine the general appearance of the AcceptButton elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonElementStyle AcceptButton
		{
			get { return (ButtonElementStyle)GetProperty("AcceptButton"); }
			set { SetProperty(value, "AcceptButton"); }
		}
		internal bool ShouldSerializeAcceptButton()
		{
			return !AcceptButton.IsDefault;
		}
		internal void ResetAcceptButton()
		{
			(AcceptButton).Reset();
		}

		/// <summary>
		/// Gets the ButtonElementStyle containing display attributes that determine the
		/// general appearance of the CancelButton elements on the screen.
		/// </summary>
		[C1Description("Style.CancelButton", "The ButtonElementStyle containing display attributes that determine the general appearance of the CancelButton elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonElementStyle CancelButton
		{
			get { return (ButtonElementStyle)GetProperty("CancelButton"); }
			set { SetProperty(value, "CancelButton"); }
		}
		internal bool ShouldSerializeCancelButton()
		{
			return !CancelButton.IsDefault;
		}
		internal void ResetCancelButton()
		{
			(CancelButton).Reset();
		}

		/// <summary>
		/// Gets the ClickableElementStyle containing display attributes that determine the
		/// general appearance of the ImageButton elements on the screen.
		/// </summary>
		[C1Description("Style.ImageButton", "The ClickableElementStyle containing display attributes that determine the general appearance of the ImageButton elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClickableElementStyle ImageButton
		{
			get { return (ClickableElementStyle)GetProperty("ImageButton"); }
			set { SetProperty(value, "ImageButton"); }
		}
		internal bool ShouldSerializeImageButton()
		{
			return !ImageButton.IsDefault;
		}
		internal void ResetImageButton()
		{
			(ImageButton).Reset();
		}

		/// <summary>
		/// Gets the ClickableElementStyle containing display attributes that determine the
		/// general appearance of the CheckBox elements on the screen.
		/// </summary>
		[C1Description("Style.CheckBox", "The ClickableElementStyle containing display attributes that determine the general appearance of the CheckBox elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClickableElementStyle CheckBox
		{
			get { return (ClickableElementStyle)GetProperty("CheckBox"); }
			set { SetProperty(value, "CheckBox"); }
		}
		internal bool ShouldSerializeCheckBox()
		{
			return !CheckBox.IsDefault;
		}
		internal void ResetCheckBox()
		{
			(CheckBox).Reset();
		}

		/// <summary>
		/// Gets the ButtonElementStyle containing display attributes that determine the
		/// general appearance of the AddRuleButton elements on the screen.
		/// </summary>
		[C1Description("Style.AddRuleButton", "The ButtonElementStyle containing display attributes that determine the general appearance of the AddRuleButton elements on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonElementStyle AddRuleButton
		{
			get { return (ButtonElementStyle)GetProperty("AddRuleButton"); }
			set { SetProperty(value, "AddRuleButton"); }
		}
		internal bool ShouldSerializeAddRuleButton()
		{
			return !AddRuleButton.IsDefault;
		}
		internal void ResetAddRuleButton()
		{
			(AddRuleButton).Reset();
		}

		/// <summary>
		/// Gets the ButtonElementStyle containing display attributes that determine the
		/// general appearance of the tab button on the screen.
		/// </summary>
		[C1Description("Style.TabButton", "The ButtonElementStyle containing display attributes that determine the general appearance of the tab button on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonElementStyle TabButton
		{
			get { return (ButtonElementStyle)GetProperty("TabButton"); }
			set { SetProperty(value, "TabButton"); }
		}
		internal bool ShouldSerializeTabButton()
		{
			return !TabButton.IsDefault;
		}
		internal void ResetTabButton()
		{
			(TabButton).Reset();
		}

		/// <summary>
		/// Gets a style that serves as the default ButtonsStyle for this Style.
		/// </summary>
		protected override BaseStyle DefaultStyle
		{
			get
			{
				// The default is the Buttons section of the provider's default theme. The ?.
				// operator keeps a null provider from throwing here, but the cast result is then
				// null and reading Buttons fails.
				return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).Buttons;
			}
		}
		/// <summary>
		/// See <see cref="BaseStyle.Clone"/> for details.
		/// </summary>
		public override BaseStyle Clone()
		{
			// The clone is built from the provider alone because the name and root are fixed in
			// the constructor.
			var c = new ButtonsStyle(ThemeProvider);
			c.Copy(this);
			return c;
		}

		/// <summary>
		/// Returns null when the default style is not a ButtonsStyle. The child default lambdas
		/// would then fail on access.
		/// </summary>
		ButtonsStyle DefaultInternal
		{
			get { return DefaultStyle as ButtonsStyle; }
		}
	}
}
