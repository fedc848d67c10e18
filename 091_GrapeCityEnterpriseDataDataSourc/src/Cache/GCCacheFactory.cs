/*
 * Hands out process-wide MemoryCache instances, one for each ExpirationScanFrequence value in
 * minutes. Each is created on first request under a lock, so concurrent callers with the same
 * frequency get the same instance; with frequency 5, for example, the cache scans for expired
 * entries every 5 minutes and compacts 20% when it does. Null or disabled settings get null.
 * Instances are only ever added to the dictionary.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Cache
{
    internal static class GCCacheFactory
    {
        private static readonly double DefaultCompactionPercentage = 0.2;
        private static IDictionary<int, IMemoryCache> _memoryCaches = new Dictionary<int, IMemoryCache>();
        private static object _lockObj = new object();
        public static IMemoryCache GetCacheManager(GCCacheSettings cacheSettings)
        {
            if (cacheSettings == null || !cacheSettings.Enabled)
            {
                return null;
            }

            lock (_lockObj)
            {
                if (_memoryCaches.ContainsKey(cacheSettings.ExpirationScanFrequence))
                {
                    return _memoryCaches[cacheSettings.ExpirationScanFrequence];
                }
                else
                {
                    var cache = new MemoryCache(
                            new MemoryCacheOptions
                            {
                                ExpirationScanFrequency = System.TimeSpan.FromMinutes(cacheSettings.ExpirationScanFrequence),
                                CompactionPercentage = DefaultCompactionPercentage
                            });
                    _memoryCaches.Add(cacheSettings.ExpirationScanFrequence, cache);
                    return cache;
                }
            }
        }
    }
}
