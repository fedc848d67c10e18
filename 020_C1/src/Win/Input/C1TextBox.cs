namespace C1.Win.Input
{
	using System.ComponentModel;

	using C1.Win.Input.Base;
	using C1.Win.Input.Localization;
	using C1.Win.Input.Styles;
	using C1.Win.Input.Theming;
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
	}
}
