using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Util.Licensing;
using C1.Win.CoditionalFormatting;
using C1.Win.RulesManager.Localization;
using C1.Win.RulesManager.Model;
using C1.Win.RulesManager.Styles;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// The conditional formatting rules manager: it keeps rules and applies them to a view (such as a
	/// grid) through <see cref="IFormattableView"/>.
	/// </summary>
	[ToolboxItem(true)]
	[Designer(typeof(Design.C1RulesManagerDesigner))]
	public class C1RulesManager : Control
	{
		private readonly RulesModel _model;
		private readonly RulesThemeProvider _themeProvider = new RulesThemeProvider();

		/// <summary>
		/// Creates a new rules manager; it needs a valid licence.
		/// </summary>
		public C1RulesManager()
		{
			ProviderInfo.Validate(typeof(C1RulesManager), this);
			_model = new RulesModel();
		}

		/// <summary>
		/// Gets the rules, the first of the highest priority.
		/// </summary>
		[C1Description("C1RulesManager.Rules", "Gets the rules, the first of the highest priority.")]
		[Editor(typeof(Design.RulesUITypeEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RuleCollection Rules
		{
			get { return (RuleCollection)_model.Rules; }
		}

		/// <summary>
		/// Gets the styles of the rules manager's elements.
		/// </summary>
		[C1Description("C1RulesManager.Styles", "Gets the styles of the rules manager's elements.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RulesManagerStyles Styles
		{
			get { return (RulesManagerStyles)_themeProvider.CurrentTheme; }
		}

		/// <summary>
		/// Sets the view the rules format; null detaches the current one.
		/// </summary>
		public void SetFormattableView(IFormattableView view)
		{
			_model.View = view;
		}

		/// <summary>
		/// Shows the about box.
		/// </summary>
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}
	}
}
