namespace GrapeCity.Data.DataSource.Common.Abstraction
{
    /// <summary>
    /// A connection that can list the databases of its server.
    /// </summary>
    public interface IGetDatabases
    {
        string[] GetDatabases();
    }
}
