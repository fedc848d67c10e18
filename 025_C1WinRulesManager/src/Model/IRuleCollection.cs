using System.Collections.Generic;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// The rules of a rules manager, the first of the highest priority.
	/// </summary>
	public interface IRuleCollection : IList<IRule>
	{
		/// <summary>Moves the rule one step up.</summary>
		void IncreasePriority(IRule rule);

		/// <summary>Moves the rule one step down.</summary>
		void DecreasePriority(IRule rule);
	}
}
