using System.ComponentModel;
using C1.Win.RulesManager.Localization;
using C1.Win.RulesManager.Model;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// A conditional formatting rule of a <see cref="C1RulesManager"/>.
	/// </summary>
	public class Rule : BaseNotifyPropertyChanged, IRule
	{
		private string _name;
		private string _expression;
		private ItemStyle _style;
		private readonly ItemRangeCollection _appliesTo = new ItemRangeCollection();

		/// <summary>
		/// Gets or sets the name of the rule.
		/// </summary>
		[C1Description("Rule.Name", "Gets or sets the name of the rule.")]
		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}

		/// <summary>
		/// Gets or sets the condition, an expression such as "[Price]&gt;10".
		/// </summary>
		[C1Description("Rule.Expression", "Gets or sets the condition of the rule.")]
		public string Expression
		{
			get { return _expression; }
			set { SetProperty(ref _expression, value); }
		}

		/// <summary>
		/// Gets the ranges of items and fields the rule applies to.
		/// </summary>
		[C1Description("Rule.AppliesTo", "Gets the ranges of items and fields the rule applies to.")]
		[Editor(typeof(Design.SelectionRangeUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IItemRangeCollection AppliesTo
		{
			get { return _appliesTo; }
		}

		/// <summary>
		/// Gets or sets the style items meeting the condition get.
		/// </summary>
		[C1Description("Rule.Style", "Gets or sets the style items meeting the condition get.")]
		public ItemStyle Style
		{
			get { return _style; }
			set { SetProperty(ref _style, value); }
		}
	}
}
