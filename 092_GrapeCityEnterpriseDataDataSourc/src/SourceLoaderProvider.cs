/*
 * Picks a loader for a connection string and opens its data as a stream. Loaders registered under
 * a key are tried first, latest registration first, and the matching instance itself is returned.
 * Otherwise an ordered list is scanned, where later keyless registrations sit ahead of the three
 * built-ins, and a clone of the match is returned. Each loader reads its settings from the
 * connection string through DbConnectionStringBuilder: a URI naming a local file, inline
 * EmbeddedData text, or an http/https URI fetched with Basic or OAuth2 credentials.
 * NetSourceLoader keeps its auth mode, settings and tokens for one connection string across Load
 * calls.
 */
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using System.Linq;
using System.Data.Common;
using System.IO;
using GrapeCity.Enterprise.Data.DataSource.Common.Network;
using GrapeCity.Enterprise.Data.DataSource.Common.Authentication;
using System.Net.Http;

namespace GrapeCity.Enterprise.Data.DataSource.Extension
{
    public class SourceLoaderProvider
    {
        private static Serilog.ILogger Logger;

        static SourceLoaderProvider()
        {
            Logger = Log.ForContext<SourceLoaderProvider>();
        }

        /// <summary>
        /// Keyless loaders, scanned in order by GetLoader, where the first one whose CouldLoad is
        /// true wins; a string with both an existing file URI and EmbeddedData therefore goes to
        /// LocalFileLoader.
        /// </summary>
        static List<ILoadSource> _loadersList = new List<ILoadSource>
            {
                new LocalFileLoader(),
                new EmbeddedSourceLoader(),
                new NetSourceLoader()
            };

        /// <summary>
        /// Maps each key to a LoadSourceTableItem; a null key makes the Hashtable throw
        /// ArgumentNullException before the checks below run.
        /// </summary>
        static Hashtable _loadersKeyTable = new Hashtable();




        public static void Register(ILoadSource loader)
        {
            if (loader == null)
            {
                throw new GcException(GcErrorCode.LoaderIsNull);
            }
            // Index 0 gives each new loader priority over earlier ones and over the built-ins;
            // GetLoader hands out clones of it, not this instance.
            _loadersList.Insert(0, loader);
            Logger?.Debug($"SourceLoader {loader.GetType().Name} registered.");
        }

        public static void Register(string key, ILoadSource loader)
        {
            // Duplicate keys are rejected, not replaced; call Deregister(key) first to swap a
            // keyed loader. The key check runs before the null-loader check.
            if (_loadersKeyTable.ContainsKey(key))
            {
                throw new GcException(GcErrorCode.RegisterLoaderKeyExists).AddInfo("SourceLoaderKey", key ?? string.Empty);
            }

            if (loader == null)
            {
                throw new GcException(GcErrorCode.LoaderIsNull);
            }

            // The registration time orders keyed loaders in GetLoader, latest first.
            _loadersKeyTable.Add(key, new LoadSourceTableItem { ILoadSource = loader, RegistedDate = DateTime.Now, Key = key });

            Logger?.Debug($"SourceLoader {loader.GetType().Name} registered.");
        }

        public static void Deregister(ILoadSource loader)
        {
            if (loader == null)
            {
                throw new GcException(GcErrorCode.DeregisterLoaderIsNull);
            }
            Type deregisterType = loader.GetType();
            // Removal goes by runtime type, not by reference: passing any NetSourceLoader also
            // removes the built-in one. Keyed loaders are not touched.
            _loadersList.RemoveAll(s => s.GetType() == deregisterType);
            Logger?.Debug($"SourceLoader {loader.GetType().Name} unregistered.");
        }

        public static void Deregister(string key)
        {
            if (!_loadersKeyTable.ContainsKey(key))
            {
                throw new GcException(GcErrorCode.DeregisterLoaderKeyNotExists).AddInfo("SourceLoaderKey", key ?? string.Empty);
            }
            _loadersKeyTable.Remove(key);
            Logger?.Debug($"SourceLoader unregistered by key '{key}'.");
        }

        public static ILoadSource GetLoader(string connectionString)
        {
            // Each keyed loader receives its own key in CouldLoad. The stored instance is returned
            // as is, so callers share it and any state it keeps.
            ILoadSource supports = _loadersKeyTable.Values.OfType<LoadSourceTableItem>().OrderByDescending(s => s.RegistedDate).FirstOrDefault(s => s.ILoadSource.CouldLoad(connectionString, s.Key))?.ILoadSource;

            if (supports != null)
            {
                return supports;
            }

            // Keyless fallback, where CouldLoad gets a null key. The built-ins' Clone returns a
            // new instance, so NetSourceLoader's token cache starts empty for each caller; the
            // result is null if Clone returns something that is not an ILoadSource.
            supports = _loadersList.FirstOrDefault(s => s.CouldLoad(connectionString, null));
            if (supports != null)
            {
                return supports.Clone() as ILoadSource;
            }
            return null;
        }

    }

    /// <summary>
    /// Keyed table entry: RegistedDate orders lookups, and Key is passed back to the loader's
    /// CouldLoad.
    /// </summary>
    class LoadSourceTableItem
    {
        public ILoadSource ILoadSource { get; set; }
        public DateTime RegistedDate { get; set; }
        public string Key { get; set; }
    }

    /// <summary>
    /// Supplies the base class with a Serilog logger tagged with the concrete loader type TImpl.
    /// </summary>
    public abstract class SourceLoaderBase<TImpl> : SourceLoaderBase
    {
        protected SourceLoaderBase() : base(Log.ForContext<TImpl>())
        {
        }
    }



    public abstract class SourceLoaderBase : ILoadSource, ICloneable
    {
        public SourceLoaderBase(ILogger logger)
        {
            Logger = logger;
        }

        public abstract object Clone();

        public abstract bool CouldLoad(string connectionString, string key);

        public abstract System.IO.Stream Load(string connectionString);

        protected ILogger Logger { get; private set; }

        /// <summary>
        /// Reads the URI key, e.g. "URI=data.json" gives data.json, and a missing key gives an
        /// empty string. DbConnectionStringBuilder matches keys case-insensitively and throws on a
        /// malformed string.
        /// </summary>
        protected string GetURI(string connectionString)
        {
            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            if (!dbConnectionStringBuilder.TryGetValue("URI", out object obj))
            {
                return string.Empty;
            }

            return obj as string;
        }

        /// <summary>
        /// The URI serves as the description by default; EmbeddedSourceLoader overrides this to
        /// return its key name instead of the inline data.
        /// </summary>
        public virtual string GetDescription(string connectionString)
        {
            return GetURI(connectionString);
        }
    }


    class LocalFileLoader : SourceLoaderBase<LocalFileLoader>
    {
        public override object Clone()
        {
            return new LocalFileLoader();
        }

        public override bool CouldLoad(string connectionString, string key)
        {
            // Accepts only when URI names an existing file; with no URI the path is empty and
            // File.Exists returns false.
            return System.IO.File.Exists(GetURI(connectionString));
        }

        public override System.IO.Stream Load(string connectionString)
        {
            // Read-only stream that the caller must dispose; FileMode.Open throws if the file is
            // gone after CouldLoad.
            System.IO.Stream result = new System.IO.FileStream(GetURI(connectionString), System.IO.FileMode.Open, System.IO.FileAccess.Read);
            Logger?.Debug("Source data loaded.");
            return result;
        }
    }


    class EmbeddedSourceLoader : SourceLoaderBase<EmbeddedSourceLoader>
    {
        /// <summary>
        /// The same text serves as the connection-string key and as the description.
        /// </summary>
        const string EmbeddedData = nameof(EmbeddedData);
        string GetEmbeddedData(string connectionString)
        {
            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            // The return value is ignored: when the key is missing, obj stays null, and so does
            // the result.
            dbConnectionStringBuilder.TryGetValue(EmbeddedData, out object obj);
            return obj as string;
        }


        public override bool CouldLoad(string connectionString, string key)
        {
            return !string.IsNullOrEmpty(GetEmbeddedData(connectionString));
        }

        public override System.IO.Stream Load(string connectionString)
        {
            var data = GetEmbeddedData(connectionString);
            // The inline text is encoded as UTF-8, e.g. EmbeddedData=[1,2] yields a five-byte
            // stream.
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);

            Logger?.Debug("Source data loaded.");

            return new System.IO.MemoryStream(buffer);
        }

        public override string GetDescription(string connectionString)
        {
            return EmbeddedData;
        }

        public override object Clone()
        {
            return new EmbeddedSourceLoader();
        }
    }


    public class NetSourceLoader : SourceLoaderBase<NetSourceLoader>
    {
        /// <summary>
        /// Reset by Load when a different connection string arrives; while Unknown, the mode is
        /// read again on every Load.
        /// </summary>
        AuthMode _authMode = AuthMode.Unknown;
        AuthenticationSettings _settings;
        /// <summary>
        /// Filled and updated by OAuthRequest through the ref argument, and reused across Load
        /// calls on this instance.
        /// </summary>
        OAuthTokens _oauthTokens;
        string _connectionString;

        /// <summary>
        /// Under OAuth2, credentials are built only when a TokenEndpoint is present; otherwise null
        /// is returned and Load still takes the OAuth2 path with null settings.
        /// </summary>
        AuthenticationSettings TryGetSettings(string connectionString, AuthMode authMode)
        {
            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            if (authMode == AuthMode.OAuth2)
            {
                var tokenEndpoint = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.TokenEndpoint));
                if (!string.IsNullOrEmpty(tokenEndpoint))
                {
                    return new AuthenticationSettings
                    {
                        TokenEndpoint = tokenEndpoint,
                        ClientId = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.ClientId)),
                        ClientSecret = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.ClientSecret)),
                        UserName = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.UserName)),
                        Password = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.Password))
                    };
                }
            }
            else
            {
                // Credentials are sent only when Basic is asked for or a user name is given.
                if (authMode == AuthMode.Basic || dbConnectionStringBuilder.ContainsKey(nameof(AuthenticationSettings.UserName)))
                {
                    return new AuthenticationSettings
                    {
                        UserName = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.UserName)),
                        Password = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.Password))
                    };
                }
            }

            return null;
        }


        /// <summary>
        /// Gives null for a missing key or a non-string value.
        /// </summary>
        string TryGetBuilderItem(DbConnectionStringBuilder builder, string key)
        {
            builder.TryGetValue(key, out var obj);
            return obj as string;
        }

        AuthMode GetAuthMode(string connectionString)
        {
            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            var modeItem = TryGetBuilderItem(dbConnectionStringBuilder, nameof(AuthenticationSettings.AuthMode));
            // Matching is exact, case included: "oauth2" becomes Unknown, which Load then handles
            // like Basic.
            if (modeItem == "OAuth2") { return AuthMode.OAuth2; }
            if (modeItem == "Basic") { return AuthMode.Basic; }

            return AuthMode.Unknown;
        }

        public override bool CouldLoad(string connectionString, string key)
        {
            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            var uri = TryGetBuilderItem(dbConnectionStringBuilder, "URI");
            return uri != null && (uri.ToLower().IndexOf("http://") > -1 || uri.ToLower().IndexOf("https://") > -1);
        }

        public override Stream Load(string connectionString)
        {
            // A new connection string clears the cached mode and settings, so credentials from an
            // earlier string are not reused.
            if (_connectionString != connectionString)
            {
                _connectionString = connectionString;
                _authMode = AuthMode.Unknown;
                _settings = null;
            }
            if (_authMode == AuthMode.Unknown)
            {
                _authMode = GetAuthMode(connectionString);
            }
            //如果攜帶了授權參數，則內建請求方法
            if (_settings == null)
            {
                _settings = TryGetSettings(connectionString, _authMode);
                // New settings drop old tokens; while settings stay null, this runs on every Load.
                _oauthTokens = null;
            }
            var uri = GetURI(connectionString);
            if (_authMode == AuthMode.OAuth2)
            {
                //注意內部有快取機制，第一次會獲取AccessToken，存到OauthTokens，后面AccessToken無效的話，會嘗試刷新Token
                Stream result;
                try
                {
                    result = OAuthRequest.RequstStream(uri, _settings, ref _oauthTokens);
                    Logger?.Debug($"Source data loaded from URI {uri}.");
                    return result;
                }
                catch (Exception)
                {
                    //大概率是accesstoken過期，因此重新嘗試
                    var refreshedToken = OAuthRequest.RefreshToken(_settings, _oauthTokens?.RefreshToken);
                    if (_oauthTokens != null)
                    {
                        _oauthTokens.AccessToken = refreshedToken;
                    }
                    Stream result1 = null;
                    try
                    {
                        // Only an HttpRequestException here is wrapped as NetReqUnAuthored; other
                        // retry failures propagate as they are.
                        result1 = OAuthRequest.RequstStream(uri, _settings, ref _oauthTokens);
                    }
                    catch (HttpRequestException exws)
                    {
                        throw new GcException(GcErrorCode.NetReqUnAuthored, exws).AddInfo("URI", uri);                        
                    }

                    Logger?.Debug($"Source data loaded from URI {uri}.");
                    return result1;
                }
            }
            else
            {
                Stream result;
                try
                {
                    // Every mode other than OAuth2 comes here, Unknown included, and _settings is
                    // null when no credentials were given. Any failure is wrapped as
                    // NetReqUnAuthored with the URI attached.
                    result = BasicAuthRequest.RequestStream(uri, _settings);
                }
                catch (Exception ex)
                {
                    throw new GcException(GcErrorCode.NetReqUnAuthored, ex).AddInfo("URI", uri);
                }
                Logger?.Debug($"Source data loaded from URI {uri}.");
                return result;
            }
        }

        public override object Clone()
        {
            // A fresh loader with empty caches; mode, settings and tokens are not copied.
            return new NetSourceLoader();
        }
    }

    /// <summary>
    /// Unknown also marks a mode not yet read in NetSourceLoader's cache.
    /// </summary>
    enum AuthMode
    {
        OAuth2,
        Basic,
        Unknown
    }
}
