namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    /// <summary>
    /// UNION drops repeated rows, UNION ALL keeps them.
    /// </summary>
    public enum CompoundType
    {
        Union,
        UnionAll
    }
}
