namespace GrapeCity.Enterprise.Data.DataSource.Common.Cache
{
    /// <summary>
    /// What a connection caches: its loaded source data, shared by all its commands, or each
    /// query's result under its text and parameters.
    /// </summary>
    public enum CachePolicy
    {
        CacheSourceData,
        CacheQueryResult
    }
}
