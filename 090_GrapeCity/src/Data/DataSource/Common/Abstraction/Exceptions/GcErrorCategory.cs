namespace GrapeCity.Data.DataSource.Common.Abstraction.Exceptions
{
    /// <summary>
    /// The area an error code belongs to.
    /// </summary>
    public enum GcErrorCategory
    {
        Common,
        Configuration,
        Connection,
        Schema,
        Query,
        Network,
        Internal
    }
}
