using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace C1.Web.Api.Storage
{
    /// <summary>
    /// Keeps the storage providers by key. A storage name starts with the key of its provider, e.g.
    /// "azure/container/file.txt".
    /// </summary>
    public class StorageProviderManager
    {
        private readonly Dictionary<string, IStorageProvider> _providers = new Dictionary<string, IStorageProvider>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers a provider under the key.
        /// </summary>
        public void Add(string key, IStorageProvider provider)
        {
            _providers[key] = provider;
        }

        /// <summary>
        /// Gets the file storage of the name: its first segment is the provider's key, the rest is
        /// handed to that provider.
        /// </summary>
        public IFileStorage GetFileStorage(string name, NameValueCollection args = null)
        {
            var path = name.Replace('\\', '/').TrimStart('/');
            var index = path.IndexOf('/');
            var key = index < 0 ? path : path.Substring(0, index);
            IStorageProvider provider;
            if (!_providers.TryGetValue(key, out provider))
            {
                throw new KeyNotFoundException("No storage provider is registered under \"" + key + "\".");
            }
            return provider.GetFileStorage(index < 0 ? string.Empty : path.Substring(index + 1), args);
        }
    }
}
