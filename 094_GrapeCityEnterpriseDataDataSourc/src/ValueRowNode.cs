namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    /// <summary>
    /// One buffered row of a singly linked list of rows.
    /// </summary>
    internal class ValueRowNode
    {
        public object[] Value;
        public ValueRowNode Next;
    }
}
