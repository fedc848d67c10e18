using System;
using System.IO;
using System.Linq;
using System.Text;
using C1.Web.Api.Storage;
using C1.Web.Api.Storage.Legacy;
using CloudServers;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Microsoft.WindowsAzure.Storage;
using Owin;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// C1.Web.Api.Cloud (075): registers the five cloud storage providers, against local
        /// stand-ins of the services, and on each creates a folder, writes, reads, lists, moves and
        /// deletes a file, then reads a missing one.
        /// </summary>
        [Part("cloud")]
        private static int Cloud(string[] args)
        {
            // Each run gets its own GUID-named folder under the temp path, so runs share no files;
            // everything is disposed at the end of the using.
            using (var clouds = new LocalClouds(Path.Combine(Path.GetTempPath(), "cloud-example-" + Guid.NewGuid().ToString("N"))))
            {
                // The "files" container has to exist before the Azure provider can write into it.
                CloudStorageAccount.Parse(clouds.AzureConnectionString).CreateCloudBlobClient().GetContainerReference("files").CreateIfNotExists();
                // The token's issue time is now and it lasts an hour, so the credential is not
                // treated as expired.
                var token = new TokenResponse { AccessToken = "token", ExpiresInSeconds = 3600, IssuedUtc = DateTime.UtcNow };
                var flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer { ClientSecrets = new ClientSecrets { ClientId = "id", ClientSecret = "secret" } });
                // The key after the name in each path picks the provider registered here.
                var manager = new StorageProviderManager()
                    .AddAzureStorage("azure", clouds.AzureConnectionString)
                    .AddAWSStorage("aws", LocalClouds.S3Key, LocalClouds.S3Key, LocalClouds.S3Bucket, "us-east-1")
                    .AddDropBoxStorage("dropbox", "token", "example")
                    .AddGoogleDriveStorage("google", new UserCredential(flow, "user", token), "example")
                    .AddOneDriveStorage("onedrive", "token");
                // A storage name is "provider/path", with options such as targetpath after "?".
                Func<string, ICloudStorage> storage = name => (ICloudStorage)manager.GetFileStorage(name);
                foreach (var key in new[] { "azure", "aws", "dropbox", "google", "onedrive" })
                {
                    // Both folders are created first, so the write and the move have somewhere to
                    // go.
                    storage(key + "/files/docs?targetpath=files/docs").CreateFolder();
                    storage(key + "/files/moved?targetpath=files/moved").CreateFolder();
                    storage(key + "/files/docs/a.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("hello from " + key)));
                    var read = storage(key + "/files/docs/a.txt").Read();
                    // Rewound before reading, since the returned stream's position is not relied
                    // on.
                    read.Position = 0;
                    // Single requires docs to hold exactly the one file written; anything else
                    // throws.
                    var file = storage(key + "/files/docs").List().Single();
                    Console.WriteLine(key + ": read \"" + new StreamReader(read).ReadToEnd() + "\", listed " + file.Name + " (" + file.Type + ")");
                    // Only OneDrive's target path includes "files/".
                    var move = key + "/files/docs/a.txt?targetpath=/" + (key == "onedrive" ? "files/" : "") + "moved/a.txt";
                    // Google's move also needs the item ID taken from the listing.
                    storage(key == "google" ? move + "?itemID=" + file.ItemID : move).MoveFile();
                    Console.WriteLine(key + ": moved, now in moved: " + string.Join(", ", storage(key + "/files/moved").List().Select(r => r.Name)));
                    storage(key + "/files/moved/a.txt").Delete();
                    Console.WriteLine(key + ": deleted, moved holds " + storage(key + "/files/moved").List().Count + " items");
                    // A missing file throws; only the first line of the message is printed.
                    try { storage(key + "/files/docs/none.txt").Read(); }
                    catch (Exception e) { Console.WriteLine(key + ": missing file: " + e.GetType().Name + ": " + e.Message.Split('\n')[0]); }
                }
            }
            return 0;
        }
    }
}
