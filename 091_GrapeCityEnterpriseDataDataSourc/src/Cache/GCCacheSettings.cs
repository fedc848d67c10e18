/*
 * Holds the cache settings read from the connection string. GCCacheSettings decides whether
 * caching runs and which shared cache, chosen by scan frequency, is used. GCCacheEntrySettings
 * sets the lifetime of each stored entry and turns it into MemoryCacheEntryOptions. The defaults
 * are caching off, a 5-minute scan, 30-minute entry expiration and normal priority.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using Microsoft.Extensions.Caching.Memory;
using System;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Cache
{
    public class GCCacheSettings
    {
        private readonly int DefaultExpirationScanFrequency = 5;
        public GCCacheSettings()
        {
            Enabled = false;
            // default 5 minutes
            ExpirationScanFrequence = DefaultExpirationScanFrequency;
        }

        /// <summary>
        /// 是否啟用cache
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Cache器掃描頻率(由0~n,時間由短至長)
        /// </summary>
        public int ExpirationScanFrequence
        {
            get;
            set;
        }
    }

    public class GCCacheEntrySettings
    {
        /// <summary>
        /// Never assigned, so it holds default(CacheExpirationMode).
        /// </summary>
        private readonly CacheExpirationMode DefaultExpirationMode;
        private readonly int DefaultExpirationTime = 30;

        public GCCacheEntrySettings()
        {
            ExpirationMode = DefaultExpirationMode;
            Expiration = DefaultExpirationTime;
            Priority = CacheItemPriority.Normal;
        }

        /// <summary>
        /// Cache期間模式
        /// </summary>
        public CacheExpirationMode ExpirationMode
        {
            get;
            set;
        }

        /// <summary>
        /// 絕對過期時間
        /// </summary>
        public DateTime? AbsoluteExpiration
        {
            get;
            set;
        }

        /// <summary>
        /// 逾期時間(使用逾期時間與逾期模式效果相同)
        /// </summary>
        public int? Expiration
        {
            get;
            set;
        }

        /// <summary>
        /// 移除優先權
        /// </summary>
        public CacheItemPriority Priority
        {
            get;
            set;
        }

        /// <summary>
        /// 轉換成.Net平台的cache item設定型別
        /// </summary>
        /// <returns></returns>
        public MemoryCacheEntryOptions ToCacheEntryOptions()
        {
            var option = new MemoryCacheEntryOptions();

            // AbsoluteExpiration is copied in every mode. Sliding and AbsoluteRelativeToNow read
            // Expiration as minutes, and Expiration.Value throws if it is null. For example,
            // Sliding with 30 gives a 30-minute sliding window. Absolute mode requires
            // AbsoluteExpiration and otherwise throws MissedSettingValue with ConfigName
            // "CacheExpirationMode.Absolute"; any other mode sets only the absolute time.
            option.AbsoluteExpiration = AbsoluteExpiration;
            switch (ExpirationMode)
            {
                case CacheExpirationMode.Sliding:
                    option.SlidingExpiration = TimeSpan.FromMinutes(Expiration.Value);
                    break;
                case CacheExpirationMode.AbsoluteRelativeToNow:
                    option.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(Expiration.Value);
                    break;
                case CacheExpirationMode.Absolute:
                    if (AbsoluteExpiration == null)
                    {
                        throw new GcException(GrapeCity.Data.DataSource.Common.Abstraction.Exceptions.GcErrorCode.MissedSettingValue)
                            .AddInfo("ConfigName", string.Format("{0}.{1}", "CacheExpirationMode", CacheExpirationMode.Absolute.ToString()));
                    }
                    break;
            }

            return option;
        }
    }
}
