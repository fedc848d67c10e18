using System;
using System.Collections.Specialized;

namespace C1.Web.Api.Storage.CloudStorage
{
    /// <summary>
    /// OneDrive Storage service provider
    /// </summary>
    public class OneDriveStorageProvider : IStorageProvider
    {
        /// <summary>
        /// OneDrive Storage access token
        /// </summary>
        public string AccessToken;

        /// <summary>
        /// OneDriveStorageProvider ctor.
        /// </summary>
        public OneDriveStorageProvider(string accessToken)
        {
            AccessToken = accessToken;
        }

        /// <summary>
        /// Get the file OneDrive Storage
        /// </summary>
        public IFileStorage GetFileStorage(string name, NameValueCollection args = null)
        {
            // Every file storage gets the same access token that was given to the provider.
            return new OneDriveStorage(name, AccessToken);
        }

        /// <summary>
        /// Get the directory OneDrive Storage
        /// </summary>
        public IDirectoryStorage GetDirectoryStorage(string name, NameValueCollection args = null)
        {
            // Only file storage is provided; directory requests always throw.
            throw new NotSupportedException();
        }
    }
}
