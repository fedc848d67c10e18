using System;
using System.IO;
using C1.Web.Api.Storage;
using CloudServers;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Microsoft.WindowsAzure.Storage;
using Owin;

namespace C1.Web.Api.Cloud.Tests
{
    /// <summary>
    /// Starts the five local cloud services and registers the five providers, as the example does.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        private readonly LocalClouds _clouds = new LocalClouds(Path.Combine(Path.GetTempPath(), "cloudtests-" + Guid.NewGuid().ToString("N")));
        public readonly StorageProviderManager Manager = new StorageProviderManager();

        public string AzureConnectionString
        {
            get { return _clouds.AzureConnectionString; }
        }

        public CloudFixture()
        {
            CloudStorageAccount.Parse(_clouds.AzureConnectionString).CreateCloudBlobClient().GetContainerReference("files").CreateIfNotExists();
            var flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer { ClientSecrets = new ClientSecrets { ClientId = "id", ClientSecret = "secret" } });
            var credential = new UserCredential(flow, "user", new TokenResponse { AccessToken = "token", ExpiresInSeconds = 3600, IssuedUtc = DateTime.UtcNow });
            Manager.AddAzureStorage("azure", _clouds.AzureConnectionString)
                .AddAWSStorage("aws", LocalClouds.S3Key, LocalClouds.S3Key, LocalClouds.S3Bucket, "us-east-1")
                .AddDropBoxStorage("dropbox", "token", "tests")
                .AddGoogleDriveStorage("google", credential, "tests")
                .AddOneDriveStorage("onedrive", "token");
        }

        public void Dispose()
        {
            _clouds.Dispose();
        }
    }
}
