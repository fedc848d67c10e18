using System.ComponentModel;
using System.Drawing;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Provides common look and feel attributes (such as color scheme) for C1ExpressionEditor:
	/// the syntax colours, the completion popup and its items, and the error bar.
	/// </summary>
	public class ExpressionEditorTheme : BaseTheme
	{
		internal ExpressionEditorTheme(EditorThemeProvider provider)
			: base(provider, "ExpressionEditorTheme",
			new StyledPropertyInfo("SyntaxStyles", typeof(SyntaxStyles)),
			new StyledPropertyInfo("Popup", typeof(PopupStyle)),
			new StyledPropertyInfo("PopupItem", typeof(PopupItemStyle)),
			new StyledPropertyInfo("ErrorBar", typeof(ErrorBarStyle)))
		{
			SetProperty("SyntaxStyles", new SyntaxStyles(provider));
			SetProperty("Popup", new PopupStyle(provider));
			SetProperty("PopupItem", new PopupItemStyle(provider));
			var errorBar = new ErrorBarStyle(provider);
			errorBar.ForeColor = Color.DarkRed;
			errorBar.BackColor = SystemColors.Info;
			SetProperty("ErrorBar", errorBar);
			PopupItem.Selected.BackColor = SystemColors.Highlight;
			PopupItem.Selected.ForeColor = SystemColors.HighlightText;
		}

		/// <summary>Gets the styles of the words of an expression.</summary>
		[C1Description("ExpressionEditorTheme.SyntaxStyles", "Gets the styles of the words of an expression.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxStyles SyntaxStyles
		{
			get { return (SyntaxStyles)GetProperty("SyntaxStyles"); }
			set { UpdateStyle("SyntaxStyles", value); }
		}

		/// <summary>Gets the style of the completion popup.</summary>
		[C1Description("ExpressionEditorTheme.Popup", "Gets the style of the completion popup.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PopupStyle Popup
		{
			get { return (PopupStyle)GetProperty("Popup"); }
			set { UpdateStyle("Popup", value); }
		}

		/// <summary>Gets the style of the items of the completion popup.</summary>
		[C1Description("ExpressionEditorTheme.PopupItem", "Gets the style of the items of the completion popup.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PopupItemStyle PopupItem
		{
			get { return (PopupItemStyle)GetProperty("PopupItem"); }
			set { UpdateStyle("PopupItem", value); }
		}

		/// <summary>Gets the style of the bar that shows the error or the result.</summary>
		[C1Description("ExpressionEditorTheme.ErrorBar", "Gets the style of the bar that shows the error or the result.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ErrorBarStyle ErrorBar
		{
			get { return (ErrorBarStyle)GetProperty("ErrorBar"); }
			set { UpdateStyle("ErrorBar", value); }
		}

		protected override C1.Win.Themes.BaseStyle DefaultStyle
		{
			get { return ThemeProvider?.DefaultTheme; }
		}

		public override C1.Win.Themes.BaseStyle Clone()
		{
			var theme = new ExpressionEditorTheme((EditorThemeProvider)ThemeProvider);
			theme.Copy(this);
			return theme;
		}
	}
}
