namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    /// <summary>
    /// A parsed SQL statement.
    /// </summary>
    public interface ISQLStatement
    {
        StatementType Type { get; }
    }
}
