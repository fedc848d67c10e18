namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// The kind of an expression node; each node class reports one of these.
    /// </summary>
    public enum ExpressionType
    {
        Column,
        LiteralValue,
        Param,
        Operation,
        Function,
        List,
        Between,
        CaseWhen,
        SubQuery,
        Keyword,
        Assign
    }
}
