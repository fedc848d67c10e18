using System.ComponentModel;
using C1.Win.RulesManager.Model;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// A conditional formatting rule: the items it applies to, the condition they must meet and the
	/// style they get then.
	/// </summary>
	public interface IRule : INotifyPropertyChanged
	{
		/// <summary>Gets or sets the name of the rule.</summary>
		string Name { get; set; }

		/// <summary>Gets or sets the condition, an expression such as "[Price]&gt;10".</summary>
		string Expression { get; set; }

		/// <summary>Gets the ranges of items and fields the rule applies to.</summary>
		IItemRangeCollection AppliesTo { get; }

		/// <summary>Gets or sets the style items meeting the condition get.</summary>
		ItemStyle Style { get; set; }
	}
}
