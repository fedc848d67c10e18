namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// What a rules model keeps of a rule between formattings: the bounds of its values.
	/// </summary>
	internal interface IRuleInfo
	{
		/// <summary>Gets the smallest and largest value in the rule's range.</summary>
		BoundaryValue Boundaries { get; }

		/// <summary>Gets whether the info still describes the rule.</summary>
		bool Match(IRule rule);
	}
}
