/*
 * Registers cloud storage providers on a StorageProviderManager. Each method builds one provider
 * from its credentials, adds it under the given key, and returns the same manager, so calls can be
 * chained in one expression.
 */
namespace Owin
{
    using System.Runtime.CompilerServices;
    using C1.Web.Api.Storage;
    using C1.Web.Api.Storage.CloudStorage;
    using Google.Apis.Auth.OAuth2;

    public static class CloudStorageProviderManagerExtensions
    {
        public static StorageProviderManager AddAzureStorage(this StorageProviderManager manager, string key, string connectionString)
        {
            manager.Add(key, new AzureStorageProvider(connectionString));
            return manager;
        }

        /// <summary>
        /// The region string is resolved by AWSStorageProvider through
        /// RegionEndpoint.GetBySystemName, so it must be a system name such as us-east-1.
        /// </summary>
        public static StorageProviderManager AddAWSStorage(this StorageProviderManager manager, string key, string accessKey, string secretKey, string bucketName, string region)
        {
            manager.Add(key, new AWSStorageProvider(accessKey, secretKey, bucketName, region));
            return manager;
        }

        /// <summary>
        /// applicationName becomes the DropboxClientConfig name of every storage this provider
        /// later creates.
        /// </summary>
        public static StorageProviderManager AddDropBoxStorage(this StorageProviderManager manager, string key, string accesstoken, string applicationName)
        {
            manager.Add(key, new DropBoxStorageProvider(accesstoken, applicationName));
            return manager;
        }

        public static StorageProviderManager AddGoogleDriveStorage(this StorageProviderManager manager, string key, UserCredential credential, string applicationName)
        {
            manager.Add(key, new GoogleDriveStorageProvider(credential, applicationName));
            return manager;
        }

        public static StorageProviderManager AddOneDriveStorage(this StorageProviderManager manager, string key, string accessToken)
        {
            manager.Add(key, new OneDriveStorageProvider(accessToken));
            return manager;
        }
    }
}
