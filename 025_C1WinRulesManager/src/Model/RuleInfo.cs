/*
 * Records a rule's expression, AppliesTo text and whether its style has a gradient, with given
 * boundaries; Match is true only when another rule has all three same values and a non-null
 * AppliesTo.
 */
namespace C1.Win.RulesManager.Model
{
	internal class RuleInfo : IRuleInfo
	{
		private string? _expression;
		private string? _applyTo;
		private bool _isGradient;

		public RuleInfo(IRule rule, BoundaryValue boundaries)
		{
			if (rule != null)
			{
				_expression = rule.Expression;
				_applyTo = rule.AppliesTo?.ToString();
				_isGradient = rule.Style?.Gradient != null;
				Boundaries = boundaries;
			}
		}

		public BoundaryValue Boundaries { get; private set; }

		public bool Match(IRule rule)
		{
			if(rule?.AppliesTo != null 
				&& _expression == rule.Expression 
				&& _applyTo == rule.AppliesTo.ToString())
			{
				return _isGradient == (rule.Style?.Gradient != null);
			}
			return false;
		}
	}
}
