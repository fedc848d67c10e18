using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using System;
using System.Collections.Specialized;

namespace C1.Web.Api.Storage.CloudStorage
{
    /// <summary>
    /// GoogleDrive Storage service provider
    /// </summary>
    public class GoogleDriveStorageProvider : IStorageProvider
    {
        /// <summary>
        /// Drive Service
        /// </summary>
        public DriveService DriveService { get; set; }
        private UserCredential Credential { get; set; }
        private string ApplicationName { get; set; }
        /// <summary>
        /// GoogleDriveStorageProvider ctor.
        /// </summary>
        public GoogleDriveStorageProvider(UserCredential credential, string applicationName = "WebAPI")
        {
            Credential = credential;
            ApplicationName = applicationName;
        }

        /// <summary>
        /// Get the directory GoogleDrive Storage
        /// </summary>
        public IDirectoryStorage GetDirectoryStorage(string name, NameValueCollection args = null)
        {
            // Only file storage is provided; directory requests always throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the file GoogleDrive Storage
        /// </summary>
        public IFileStorage GetFileStorage(string name, NameValueCollection args = null)
        {
            return new GoogleDriveStorage(name, Credential, ApplicationName);
        }
    }
}
