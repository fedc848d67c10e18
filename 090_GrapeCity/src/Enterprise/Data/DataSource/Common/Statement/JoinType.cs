namespace GrapeCity.Enterprise.Data.DataSource.Common.Statement
{
    public enum JoinType
    {
        Inner,
        Left,
        Right,
        Full,
        /// <summary>
        /// Also used for comma-separated FROM tables, which carry no ON condition.
        /// </summary>
        Cross
    }
}
