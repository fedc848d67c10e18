using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The operator of a filter condition.
    /// </summary>
    public enum ConditionOperator
    {
        None,
        Equals,
        NotEquals,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        BeginsWith,
        EndsWith,
        Contains,
        DoesNotContain
    }
}
