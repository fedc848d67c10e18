namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    /// <summary>
    /// GCSqlParser produces only Select.
    /// </summary>
    public enum StatementType
    {
        Select,
        Insert,
        Update,
        Delete
    }
}
