using System;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// A range of items and fields of a view that a rule applies to.
	/// </summary>
	public interface IItemRange : ICloneable
	{
		/// <summary>Gets whether the range holds the field of the item.</summary>
		bool Contains(int item, string field);
	}
}
