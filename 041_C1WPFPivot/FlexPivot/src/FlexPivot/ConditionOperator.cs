namespace C1.FlexPivot
{
    /// <summary>
    /// The comparison of a <see cref="FilterCondition"/>.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>No condition: every value passes.</summary>
        None,
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        BeginsWith,
        EndsWith,
        Contains,
        DoesNotContain
    }
}
