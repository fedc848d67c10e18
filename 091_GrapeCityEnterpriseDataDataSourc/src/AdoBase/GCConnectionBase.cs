/*
 * Forms the base ADO.NET connection for these data sources and keeps the connection string in a
 * key/value builder. Each time the string is set, it re-reads the cache, schema-definition and
 * OAuth settings from it, then picks a shared in-memory cache for the new cache settings. GetCache
 * and SetCache serve both this class and the commands, which key parsed statements and query
 * results off Key. Schema discovery through GetSchema and SchemaDefinitions uses that cache when
 * enabled, otherwise calling the virtual loaders and Get*Schema hooks that subclasses override.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Authentication;
using GrapeCity.Enterprise.Data.DataSource.Common.Cache;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using Microsoft.Extensions.Caching.Memory;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.AdoBase
{
    /// <summary>
    /// 可以控制DB連線的抽象類別
    /// </summary>
    public abstract class GCConnectionBase<TConnectionImpl> : GCConnectionBase
    {
        /// <summary>
        /// Supplies a Serilog logger whose source context is the concrete connection type.
        /// </summary>
        protected GCConnectionBase() : base(Log.ForContext<TConnectionImpl>())
        {
        }

        protected GCConnectionBase(string connectionString) : base(connectionString, Log.ForContext<TConnectionImpl>())
        {
        }
    }
    
    /// <summary>
    /// 可以控制DB連線的抽象類別
    /// </summary>
    public abstract class GCConnectionBase : DbConnection
    {
        protected ILogger Logger { get; private set; }

        /// <summary>
        /// Leaves the builder and settings unset; ConnectionString must be assigned before User,
        /// Password, Key or any cache or schema member is used, since they all read them.
        /// </summary>
        protected GCConnectionBase(ILogger logger)
        {
            Logger = logger;
        }

        protected GCConnectionBase(string connectionString, ILogger logger)
        {
            Logger = logger;
            // Assigning through the property runs the same parsing and cache selection as any
            // later assignment.
            ConnectionString = connectionString;
        }

        #region connection string builder
        private GCConnectionStringBuilder _connectionStringBuilder;
        protected virtual GCConnectionStringBuilder ConnectionStringBuilder
        {
            get
            {
                return _connectionStringBuilder;
            }
        }
        #endregion

        #region properties

        public string User
        {
            get
            {
                return ConnectionStringBuilder.GetItem("User");
            }
        }

        public string Password
        {
            get
            {
                return ConnectionStringBuilder.GetItem("Password");
            }
        }
        #endregion properties
        #region connection string
        
        public override string ConnectionString
        {
            get
            {
                return ConnectionStringBuilder.ConnectionString;
            }
            set
            {
                // The builder is created once and reused afterwards; assigning its
                // ConnectionString replaces all of its items.
                if (_connectionStringBuilder == null)
                {
                    _connectionStringBuilder = new GCConnectionStringBuilder(value);
                }
                else
                {
                    _connectionStringBuilder.ConnectionString = value;
                }

                // Parsing must come first, because UpdateCacheManager reads the CacheSettings it
                // rebuilds.
                ParseConnectionString();
                
                UpdateCacheManager();
            }
        }

        /// <summary>
        /// 解析除了主連線字串內容外的所有設定項目
        /// </summary>
        protected virtual void ParseConnectionString()
        {
            // Settings are rebuilt from scratch, so an item removed from the string falls back to
            // its default: caching off and a 5-minute scan frequency.
            _cacheSettings = new GCCacheSettings();
            var useCacheValue = ConnectionStringBuilder.GetItem("Use Cache");
            bool useCache;
            // Accepts only what bool.TryParse accepts, "true" or "false" in any case; a value such
            // as "yes" leaves caching off.
            if (!string.IsNullOrEmpty(useCacheValue) && bool.TryParse(useCacheValue, out useCache))
            {
                _cacheSettings.Enabled = useCache;
            }

            UserSchemaDefinition = ConnectionStringBuilder.GetItem("SchemaDefinition");

            _cacheEntrySettings = new GCCacheEntrySettings();
            // if use user defined schema definition, do not need cache expiration settings,
            // because it will not change during the request thread lifetime.
            if (string.IsNullOrEmpty(UserSchemaDefinition))
            {
                var expirationModeValue = ConnectionStringBuilder.GetItem("Cache Expiration Mode");
                DataSource.Common.Cache.CacheExpirationMode expirationMode;
                if (!string.IsNullOrEmpty(expirationModeValue) && Enum.TryParse(expirationModeValue, true, out expirationMode))
                {
                    _cacheEntrySettings.ExpirationMode = expirationMode;
                }

                var expirationValue = ConnectionStringBuilder.GetItem("Cache Expiration");
                int expiration;
                if (!string.IsNullOrEmpty(expirationValue) && int.TryParse(expirationValue, out expiration))
                {
                    _cacheEntrySettings.Expiration = expiration;
                }

                var absoluteExpirationValue = ConnectionStringBuilder.GetItem("Cache Absolute Expiration");
                DateTime absoluteExpiration;
                if (!string.IsNullOrEmpty(absoluteExpirationValue) && DateTime.TryParse(absoluteExpirationValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out absoluteExpiration))
                {
                    _cacheEntrySettings.AbsoluteExpiration = absoluteExpiration;
                }
            }
            else
            {
                // A user schema definition forces caching on whatever Use Cache says, and leaves
                // the entry settings at their defaults.
                _cacheSettings.Enabled = true;
            }

            // The same names the source loaders read from the connection string.
            var oauthTokenEndpoint = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.TokenEndpoint));
            // OAuth settings exist only when a TokenEndpoint item is non-empty; the other items
            // are copied as found and may be null.
            if (!string.IsNullOrEmpty(oauthTokenEndpoint))
            {
                OAuthSettings = new AuthenticationSettings
                {
                    AuthMode = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.AuthMode)),
                    TokenEndpoint = oauthTokenEndpoint,
                    ClientId = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.ClientId)),
                    ClientSecret = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.ClientSecret)),
                    UserName = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.UserName)),
                    Password = ConnectionStringBuilder.GetItem(nameof(AuthenticationSettings.Password))
                };
            }
            else
            {
                OAuthSettings = null;
            }
        }
        #endregion

        #region schema discovery
        private object _schemaDefinitions;
        protected object SchemaDefinitions
        {
            get
            {
                // Resolved at most once per connection instance and then held in the field. On a
                // miss, the loaded object is stored under Key plus "::Property=SchemaDefinitions".
                // A null load result is never cached and leaves the field null, so the loader runs
                // again on the next read. The user definition is consulted only on the cached
                // branch, which parsing always selects when one is given.
                if (_schemaDefinitions == null)
                {
                    if (CacheSettings.Enabled)
                    {
                        var key = string.Format("{0}::Property={1}", Key, "SchemaDefinitions");
                        object item = GetCache(key);
                        if (item != null)
                        {
                            _schemaDefinitions = item;
                        }
                        else
                        {
                            // user defined schema definition from connection setting
                            if (!string.IsNullOrEmpty(UserSchemaDefinition))
                            {
                                _schemaDefinitions = LoadUserDefinitionSchema();
                            }
                            else
                            {
                                _schemaDefinitions = LoadSchemaDefinitionsObject();
                            }
                            SetCache(key, _schemaDefinitions);
                        }
                    }
                    else
                    {
                        _schemaDefinitions = LoadSchemaDefinitionsObject();
                    }
                }
                return _schemaDefinitions;
            }
            set
            {
                _schemaDefinitions = value;
            }
        }

        /// <summary>
        /// Raw SchemaDefinition item from the connection string; when non-empty, parsing switches
        /// caching on.
        /// </summary>
        protected string UserSchemaDefinition { get; private set; }

        /// <summary>
        /// Null unless the connection string has a non-empty TokenEndpoint.
        /// </summary>
        protected AuthenticationSettings OAuthSettings { get; private set; }

        private string GenerateSchemaKey(string collectionName, string[] restrictionValues)
        {
            // Maps the collection name, in any case, to the hook method's name, and joins the
            // restrictions with commas. For example, "Columns" with restriction " Orders "
            // (normalized to "orders") gives
            // "Key=ConnectionString=...::Method=GetColumnsSchema::RestrictionValues=orders". Null
            // and empty restriction arrays give the same key. An unknown name throws
            // UnsupportedSchemaCollectionName before any cache lookup.
            var restrictionValuesString = restrictionValues == null ? string.Empty : string.Join(",", restrictionValues);

            switch (collectionName.ToLower())
            {
                case "tables":
                    return string.Format("Key={0}::Method={1}::RestrictionValues={2}", Key, nameof(GetTablesSchema), restrictionValuesString);
                case "columns":
                    return string.Format("Key={0}::Method={1}::RestrictionValues={2}", Key, nameof(GetColumnsSchema), restrictionValuesString);
                case "views":
                    return string.Format("Key={0}::Method={1}::RestrictionValues={2}", Key, nameof(GetViewsSchema), restrictionValuesString);
                case "subcolumns":
                    return string.Format("Key={0}::Method={1}::RestrictionValues={2}", Key, nameof(GetSubTableSchema), restrictionValuesString);
                case "foreignkeys":
                    return string.Format("Key={0}::Method={1}::RestrictionValues={2}", Key, nameof(GetForeignKeySchema), restrictionValuesString);
                default:
                    throw new GcException(GcErrorCode.UnsupportedSchemaCollectionName).AddInfo("CollectionName", collectionName);
            }
        }

        private DataTable GenerateSchema(string collectionName, string[] restrictionValues)
        {
            // Uses the same name-to-hook mapping as GenerateSchemaKey; both switches must list the
            // same collections.
            switch (collectionName.ToLower())
            {
                case "tables":
                    return GetTablesSchema(restrictionValues);
                case "columns":
                    return GetColumnsSchema(restrictionValues);
                case "views":
                    return GetViewsSchema(restrictionValues);
                case "subcolumns":
                    return GetSubTableSchema(restrictionValues);
                case "foreignkeys":
                    return GetForeignKeySchema(restrictionValues);
                default:
                    throw new GcException(GcErrorCode.UnsupportedSchemaCollectionName).AddInfo("CollectionName", collectionName);
            }
        }

        public override DataTable GetSchema()
        {
            // Calls the tables hook directly, without restrictions, so it neither reads nor fills
            // the schema cache.
            return GetTablesSchema(null);
        }

        public override DataTable GetSchema(string collectionName)
        {
            return GetSchema(collectionName, null);
        }

        /// <summary>
        /// Reflects only the most recent GetSchema(name, restrictions) call and is reset at the
        /// start of each one.
        /// </summary>
        protected bool _usedSchemaCache = false;
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (restrictionValues != null)
            {
                // Trims and lowercases restrictions, turning null or empty entries into "", before
                // building the key. Hooks therefore receive normalized values, and lookups that
                // differ only in case or surrounding spaces share one cache entry.
                restrictionValues = restrictionValues.Select(t => string.IsNullOrEmpty(t) ? string.Empty : t.Trim().ToLower()).ToArray();
            }

            _usedSchemaCache = false;
            var key = GenerateSchemaKey(collectionName, restrictionValues);

            if (CacheSettings.Enabled)
            {
                object item = GetCache(key);
                if (item != null)
                {
                    _usedSchemaCache = true;
                    // A hit returns the stored DataTable instance itself, so every caller with the
                    // same key receives the same object.
                    return (DataTable)item;
                }
                else
                {
                    var schema = GenerateSchema(collectionName, restrictionValues);
                    SetCache(key, schema);
                    return schema;
                }
            }
            else
            {
                return GenerateSchema(collectionName, restrictionValues);
            }
        }

        /// <summary>
        /// 子類別可以覆設此方法回傳任意schema定義
        /// </summary>
        /// <returns></returns>
        protected virtual object LoadSchemaDefinitionsObject()
        {
            // Default loaders return null; since SetCache ignores null, nothing is cached until a
            // subclass returns an object.
            return null;
        }

        /// <summary>
        /// 子類別須覆設此方法使用自定義的Schema Definition
        /// </summary>
        /// <returns></returns>
        protected virtual object LoadUserDefinitionSchema()
        {
            return null;
        }

        /// <summary>
        /// 取得基於表格的結構資訊
        /// </summary>
        /// <param name="restrictionValues"></param>
        /// <returns></returns>
        protected virtual DataTable GetTablesSchema(string[] restrictionValues)
        {
            // The default schema tables carry only their column layout and no rows; overriding
            // hooks are expected to return rows in these shapes.
            var table = new DataTable
            {
                TableName = "Tables"
            };
            table.Columns.AddRange(
                new DataColumn[] { new DataColumn("TableName") });
            return table;
        }

        /// <summary>
        /// 取得基於欄位的結構資訊
        /// </summary>
        /// <param name="restrictionValues"></param>
        /// <returns></returns>
        protected virtual DataTable GetColumnsSchema(string[] restrictionValues)
        {
            var table = new DataTable
            {
                TableName = "Columns"
            };
            table.Columns.AddRange(
                new DataColumn[] { 
                    new DataColumn("ColumnName"),
                    new DataColumn("TableName"), 
                    new DataColumn("DataType", typeof(Type))});
            return table;
        }

        /// <summary>
        /// 取得基於虛擬表格的結構資訊
        /// </summary>
        /// <param name="restrictionValues"></param>
        /// <returns></returns>
        protected virtual DataTable GetViewsSchema(string[] restrictionValues)
        {
            var table = new DataTable
            {
                TableName = "Views"
            };
            table.Columns.AddRange(
                new DataColumn[] { new DataColumn("TableName") });
            return table;
        }

        /// <summary>
        /// 取得基於巢狀資料欄位的結構資訊
        /// 不同資料來源對於巢狀欄位的索引方式不同時使用
        /// </summary>
        /// <param name="restrictionValues"></param>
        /// <returns></returns>
        protected virtual DataTable GetSubTableSchema(string[] restrictionValues)
        {
            // Also named "Columns", like GetColumnsSchema, and adds a Path column for nested
            // fields.
            var table = new DataTable
            {
                TableName = "Columns"
            };
            table.Columns.AddRange(
                new DataColumn[] { 
                    new DataColumn("ColumnName"), 
                    new DataColumn("Path"),
                    new DataColumn("TableName"),
                    new DataColumn("DataType", typeof(Type))
                });
            return table;
        }

        /// <summary>
        /// 取得基於外部表格索引的結構資訊
        /// </summary>
        /// <param name="restrictionValues"></param>
        /// <returns></returns>
        protected virtual DataTable GetForeignKeySchema(string[] restrictionValues)
        {
            // The default foreign-key schema has neither a name nor columns.
            return new DataTable();
        }
        #endregion schema discovery

        #region cache
        /// <summary>
        /// Null whenever caching is disabled, which turns GetCache and SetCache into no-ops.
        /// </summary>
        private IMemoryCache _cacheManager;
        /// <summary>
        /// 實際用來當作Cache Name使用的連線字串
        /// 使用時子類別可以複寫此屬性的傳回值
        /// 例如 oData 可以將 User、Password 等與查詢結果無關的設定項目排除後傳回，可使不同用戶端可以共享cache物件。
        /// </summary>
        public virtual string Key
        {
            get
            {
                // Holds the whole connection string, so connections whose strings differ in any
                // item keep separate cache entries.
                return string.Format("ConnectionString={0}", this.ConnectionString);
            }
        }

        private GCCacheSettings _cacheSettings;
        public virtual GCCacheSettings CacheSettings
        {
            get
            {
                return _cacheSettings;
            }
        }

        private GCCacheEntrySettings _cacheEntrySettings;
        public virtual GCCacheEntrySettings CacheEntrySettings
        {
            get
            {
                return _cacheEntrySettings;
            }
        }

        /// <summary>
        /// Commands add their text and parameters to result keys only when this is
        /// CacheQueryResult.
        /// </summary>
        public abstract CachePolicy CachePolicy
        {
            get;
        }

        public virtual bool UsedSchemaCache
        {
            get
            {
                return _usedSchemaCache;
            }
        }

        /// <summary>
        /// 讀取cache值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetCache(string key)
        {
            // Returns null for no cache manager, an empty key or caching switched off; callers
            // treat null as a miss, and SetCache never stores null.
            if (_cacheManager == null || string.IsNullOrEmpty(key) || !CacheSettings.Enabled)
            {
                return null;
            }

            return _cacheManager.Get(key);
        }

        /// <summary>
        /// 設定cache內容
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetCache(string key, object value)
        {
            // Ignores empty keys and null values. The entry options are built from
            // _cacheEntrySettings on the first store and reused for every later entry on this
            // connection; Sliding mode with Expiration 30, for example, gives each entry a
            // 30-minute sliding window.
            if (_cacheManager == null || string.IsNullOrEmpty(key) || value == null)
            {
                return;
            }

            if (_cacheEntryOptions == null)
            {
                _cacheEntryOptions = _cacheEntrySettings.ToCacheEntryOptions();
            }

            _cacheManager.Set(key, value, _cacheEntryOptions);
        }

        MemoryCacheEntryOptions _cacheEntryOptions;
        /// <summary>
        /// 會沿用記憶體中同掃描頻率的cache manager或者依據
        /// CacheSettings.Enabled與CacheSettings.ExpirationScanFrequence建立新的cache manager
        /// </summary>
        private void UpdateCacheManager()
        {
            // The factory returns null when caching is disabled, otherwise a process-wide cache
            // shared by every connection with the same scan frequency, which is why keys begin
            // with the connection's Key.
            _cacheManager = GCCacheFactory.GetCacheManager(CacheSettings);
        }
        #endregion
    }

    /// <summary>
    /// Thin wrapper over DbConnectionStringBuilder, whose keyword lookups ignore case. GetItem
    /// returns null both for a missing item and for a value that is not a string.
    /// </summary>
    public class GCConnectionStringBuilder
    {
        private DbConnectionStringBuilder _builder;

        public GCConnectionStringBuilder(string value)
        {
            _builder = new DbConnectionStringBuilder();
            // A null string is stored as empty, so a builder always exists with zero or more
            // items.
            _builder.ConnectionString = value ?? string.Empty;
        }

        public string ConnectionString
        {
            get { return _builder.ConnectionString; }
            set { _builder.ConnectionString = value; }
        }

        public string GetItem(string itemName)
        {
            object itemValue;
            if (!_builder.TryGetValue(itemName, out itemValue))
            {
                return null;
            }

            return itemValue as string;
        }

        public void SetItem(string itemName, string itemValue)
        {
            _builder.Add(itemName, itemValue);
        }
    }
}
