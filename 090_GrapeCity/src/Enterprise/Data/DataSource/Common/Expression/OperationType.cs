namespace GrapeCity.Enterprise.Data.DataSource.Common.Expression
{
    /// <summary>
    /// Arithmetic covers + - * / % and the unary minus; Logical covers AND, OR, NOT, the
    /// comparisons, LIKE, IN, BETWEEN and IS [NOT] NULL, each named by the node's Operator.
    /// </summary>
    public enum OperationType
    {
        Arithmetic,
        Logical
    }
}
