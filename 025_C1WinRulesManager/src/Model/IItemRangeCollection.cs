using System.Collections.Generic;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// The ranges of items and fields a rule applies to.
	/// </summary>
	public interface IItemRangeCollection : IList<IItemRange>
	{
		/// <summary>Sets the ranges from their text, such as "1:3;[A]"; returns false for text that is no range.</summary>
		bool SetRange(string text);
	}
}
