namespace GrapeCity.Data.DataSource.Common.Abstraction
{
    /// <summary>
    /// Reads the value of one column of the current row, DBNull.Value for NULL.
    /// </summary>
    public delegate object DataAccessor<TReader>(TReader reader, int index);
}
