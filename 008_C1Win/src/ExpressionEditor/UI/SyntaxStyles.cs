using System.ComponentModel;
using System.Drawing;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// The colours of the words of an expression: operators, functions, constants, numbers,
	/// strings and fields.
	/// </summary>
	public class SyntaxStyles : BaseTheme
	{
		/// <summary>
		/// The two arrays are read in step by index, so entry i of s_names gets colour i. Keep them
		/// the same length and order, and keep the names equal to the property names given to the
		/// base constructor and used by the getters below.
		/// </summary>
		private static readonly string[] s_names = { "Operator", "Function", "Constant", "Integer", "String", "Field" };
		private static readonly Color[] s_colors = { Color.Blue, Color.DarkMagenta, Color.Blue, Color.DarkGreen, Color.Brown, Color.DarkCyan };

		/// <summary>
		/// Registers the six style properties with the base theme, then fills each with its default
		/// colour. The properties must be registered before SetProperty can store them.
		/// </summary>
		internal SyntaxStyles(EditorThemeProvider provider)
			: base(provider, "SyntaxStyles",
			new StyledPropertyInfo("Operator", typeof(SyntaxTextStyle)),
			new StyledPropertyInfo("Function", typeof(SyntaxTextStyle)),
			new StyledPropertyInfo("Constant", typeof(SyntaxTextStyle)),
			new StyledPropertyInfo("Integer", typeof(SyntaxTextStyle)),
			new StyledPropertyInfo("String", typeof(SyntaxTextStyle)),
			new StyledPropertyInfo("Field", typeof(SyntaxTextStyle)))
		{
			for (int i = 0; i < s_names.Length; i++)
				SetProperty(s_names[i], new SyntaxTextStyle(provider, s_names[i]) { ForeColor = s_colors[i] });
		}

		/// <summary>Gets the style of operators.</summary>
		[C1Description("SyntaxStyles.Operator", "Gets the style of operators.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle Operator
		{
			get { return (SyntaxTextStyle)GetProperty("Operator"); }
			set { UpdateStyle("Operator", value); }
		}

		/// <summary>Gets the style of functions.</summary>
		[C1Description("SyntaxStyles.Function", "Gets the style of functions.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle Function
		{
			get { return (SyntaxTextStyle)GetProperty("Function"); }
			set { UpdateStyle("Function", value); }
		}

		/// <summary>Gets the style of constants.</summary>
		[C1Description("SyntaxStyles.Constant", "Gets the style of constants.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle Constant
		{
			get { return (SyntaxTextStyle)GetProperty("Constant"); }
			set { UpdateStyle("Constant", value); }
		}

		/// <summary>Gets the style of numbers.</summary>
		[C1Description("SyntaxStyles.Integer", "Gets the style of numbers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle Integer
		{
			get { return (SyntaxTextStyle)GetProperty("Integer"); }
			set { UpdateStyle("Integer", value); }
		}

		/// <summary>Gets the style of strings.</summary>
		[C1Description("SyntaxStyles.String", "Gets the style of strings.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle String
		{
			get { return (SyntaxTextStyle)GetProperty("String"); }
			set { UpdateStyle("String", value); }
		}

		/// <summary>Gets the style of fields.</summary>
		[C1Description("SyntaxStyles.Field", "Gets the style of fields.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SyntaxTextStyle Field
		{
			get { return (SyntaxTextStyle)GetProperty("Field"); }
			set { UpdateStyle("Field", value); }
		}

		protected override C1.Win.Themes.BaseStyle DefaultStyle
		{
			// Null when there is no theme provider or it has no default theme.
			get { return ((ExpressionEditorTheme)ThemeProvider?.DefaultTheme)?.SyntaxStyles; }
		}

		public override C1.Win.Themes.BaseStyle Clone()
		{
			// The new set starts with the default colours from the constructor, then Copy
			// overwrites them from this instance.
			var styles = new SyntaxStyles((EditorThemeProvider)ThemeProvider);
			styles.Copy(this);
			return styles;
		}
	}
}
