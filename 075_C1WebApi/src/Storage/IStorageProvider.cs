using System.Collections.Specialized;

namespace C1.Web.Api.Storage
{
    /// <summary>
    /// A storage provider registered in the <see cref="StorageProviderManager"/> under a key.
    /// </summary>
    public interface IStorageProvider
    {
        /// <summary>
        /// Gets the file storage with the specified name.
        /// </summary>
        IFileStorage GetFileStorage(string name, NameValueCollection args = null);

        /// <summary>
        /// Gets the directory storage with the specified name.
        /// </summary>
        IDirectoryStorage GetDirectoryStorage(string name, NameValueCollection args = null);
    }
}
