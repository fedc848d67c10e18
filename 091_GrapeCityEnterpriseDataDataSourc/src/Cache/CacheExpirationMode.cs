namespace GrapeCity.Enterprise.Data.DataSource.Common.Cache
{
    /// <summary>
    /// How a cache entry expires: Expiration minutes after its last use, Expiration minutes after
    /// it was stored, or at AbsoluteExpiration.
    /// </summary>
    public enum CacheExpirationMode
    {
        Sliding,
        AbsoluteRelativeToNow,
        Absolute
    }
}
