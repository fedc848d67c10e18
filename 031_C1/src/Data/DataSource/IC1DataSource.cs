namespace C1.Data.DataSource
{
    /// <summary>
    /// A data source that owns view sources; a control handler serves the views of its own data source only.
    /// </summary>
    public interface IC1DataSource
    {
    }
}
