using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using C1.Web.Api.Storage;
using C1.Web.Api.Storage.CloudStorage;
using C1.Web.Api.Storage.Legacy;
using CloudServers;
using Microsoft.WindowsAzure.Storage;
using Xunit;

namespace C1.Web.Api.Cloud.Tests
{
    public class CloudStorageTests : IClassFixture<CloudFixture>
    {
        private readonly StorageProviderManager _manager;
        private readonly string _azureConnectionString;

        public CloudStorageTests(CloudFixture fixture)
        {
            _manager = fixture.Manager;
            _azureConnectionString = fixture.AzureConnectionString;
        }

        private ICloudStorage Storage(string name)
        {
            return (ICloudStorage)_manager.GetFileStorage(name);
        }

        private List<ListResult> List(string key, string folder)
        {
            return Storage(key + "/files/" + folder).List();
        }

        private string ReadText(string name)
        {
            var stream = Storage(name).Read();
            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void Manager_FindsTheProviderByTheNamesFirstSegment()
        {
            Assert.IsType<AzureStorage>(_manager.GetFileStorage("azure/files/a.txt"));
            Assert.IsType<AWSStorage>(_manager.GetFileStorage("aws/files/a.txt"));
            Assert.IsType<DropBoxStorage>(_manager.GetFileStorage("dropbox/files/a.txt"));
            Assert.IsType<GoogleDriveStorage>(_manager.GetFileStorage("google/files/a.txt"));
            Assert.IsType<OneDriveStorage>(_manager.GetFileStorage("onedrive/files/a.txt"));
            Assert.Throws<KeyNotFoundException>(() => _manager.GetFileStorage("ftp/files/a.txt"));
        }

        [Theory]
        [InlineData("azure")]
        [InlineData("aws")]
        [InlineData("dropbox")]
        [InlineData("google")]
        [InlineData("onedrive")]
        public void WriteReadListMoveCreateFolderDelete(string key)
        {
            Storage(key + "/files/docs?targetpath=files/docs").CreateFolder();
            Storage(key + "/files/moved?targetpath=files/moved").CreateFolder();
            Storage(key + "/files/docs/sub?targetpath=files/docs/sub").CreateFolder();
            Storage(key + "/files/docs/a.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("hello " + key)));
            Assert.Equal("hello " + key, ReadText(key + "/files/docs/a.txt"));

            var listed = List(key, "docs").OrderBy(r => r.Name).ToList();
            Assert.Equal("a.txt File, sub Folder", string.Join(", ", listed.Select(r => r.Name + " " + r.Type)));

            // OneDrive's target is the whole path; the others' is the path within the container.
            var move = key + "/files/docs/a.txt?targetpath=/" + (key == "onedrive" ? "files/" : "") + "moved/a.txt";
            Storage(key == "google" ? move + "?itemID=" + listed[0].ItemID : move).MoveFile();
            Assert.Equal("sub", List(key, "docs").Single().Name);
            Assert.Equal("hello " + key, ReadText(key + "/files/moved/a.txt"));

            Storage(key + "/files/moved/a.txt").Delete();
            Assert.Empty(List(key, "moved"));
        }

        [Theory]
        [InlineData("azure")]
        [InlineData("aws")]
        [InlineData("dropbox")]
        [InlineData("google")]
        [InlineData("onedrive")]
        public void ReadingAMissingFile_GivesTheProvidersError(string key)
        {
            Assert.ThrowsAny<Exception>(() => Storage(key + "/files/missing/none.txt").Read());
        }

        private static string TempFolder()
        {
            return Path.Combine(Path.GetTempPath(), "cloudserver-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Runs the action with the provider's endpoint setting pointed at the server.
        /// </summary>
        private static void On(LoopbackServer server, string variable, Action action)
        {
            var url = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable(variable, server.Url);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable(variable, url);
                server.Dispose();
            }
        }

        /// <summary>
        /// A Drive server that answers uploads or downloads with a server error once told to.
        /// </summary>
        private sealed class FailingDriveServer : GoogleDriveServer
        {
            public bool FailUploads, FailDownloads;

            public FailingDriveServer() : base(TempFolder())
            {
            }

            protected override void Handle(HttpListenerContext context, string path)
            {
                if (FailUploads && path.StartsWith("/upload/") || FailDownloads && context.Request.QueryString["alt"] == "media")
                    Reply(context, 500, new { error = new { code = 500, message = "Backend Error" } });
                else
                    base.Handle(context, path);
            }
        }

        /// <summary>
        /// A OneDrive server that refuses the first delete, as for a file another user holds open.
        /// </summary>
        private sealed class LockingOneDriveServer : OneDriveServer
        {
            private bool _refused;

            public LockingOneDriveServer() : base(TempFolder())
            {
            }

            protected override void Handle(HttpListenerContext context, string path)
            {
                if (context.Request.HttpMethod == "DELETE" && !_refused)
                {
                    _refused = true;
                    Reply(context, 423, new { error = new { code = "resourceLocked" } });
                }
                else
                    base.Handle(context, path);
            }
        }

        [Fact]
        public void GoogleDrive_FailedTransfersRaise_AndAFailedMoveKeepsTheSourceAndTheTargetFolder()
        {
            var server = new FailingDriveServer();
            On(server, "GOOGLE_DRIVE_URL", () =>
            {
                Storage("google/files/docs?targetpath=files/docs").CreateFolder();
                Storage("google/files/moved?targetpath=files/moved").CreateFolder();
                Storage("google/files/docs/a.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("a")));
                Storage("google/files/moved/b.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("b")));
                var id = List("google", "docs").Single().ItemID;

                server.FailUploads = true;
                Assert.ThrowsAny<Exception>(() => Storage("google/files/docs/c.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("c"))));
                Assert.ThrowsAny<Exception>(() => Storage("google/files/docs/a.txt?targetpath=/moved/a.txt?itemID=" + id).MoveFile());
                Assert.Equal("a.txt", List("google", "docs").Single().Name);
                Assert.Equal("b.txt", List("google", "moved").Single().Name);

                server.FailDownloads = true;
                Assert.ThrowsAny<Exception>(() => Storage("google/files/docs/a.txt").Read());
            });
        }

        [Fact]
        public void GoogleDrive_MovesNamedAsTheConstructorSays_ReachTheirFolder_AndTheDriveRoot()
        {
            Storage("google/files/gfrom?targetpath=files/gfrom").CreateFolder();
            Storage("google/files/gto?targetpath=files/gto").CreateFolder();
            Storage("google/files/gfrom/r.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("r")));
            Storage("google/files/gfrom/r.txt?itemID?" + List("google", "gfrom").Single().ItemID + "?targetpath=files/gto/r.txt").MoveFile();
            Assert.Empty(List("google", "gfrom"));
            Storage("google/files/gto/r.txt?itemID?" + List("google", "gto").Single().ItemID + "?targetpath=r.txt").MoveFile();
            Assert.Empty(List("google", "gto"));
            Assert.Equal("r", ReadText("google/r.txt"));
            Storage("google/r.txt").Delete();
        }

        [Fact]
        public void GoogleDrive_AFileNamedAsItsFolder_IsWrittenInThatFolder()
        {
            Storage("google/files/same?targetpath=files/same").CreateFolder();
            Storage("google/files/same/same").Write(new MemoryStream(Encoding.UTF8.GetBytes("s")));
            Assert.Equal("same", List("google", "same").Single().Name);
        }

        [Fact]
        public void OneDrive_NamesWithAHashAQuestionMarkOrAPercentSign_AddressTheirOwnItem()
        {
            var name = "onedrive/files/c#/d?e%25.txt";
            Storage(name).Write(new MemoryStream(Encoding.UTF8.GetBytes("odd")));
            Assert.Equal("odd", ReadText(name));
            Assert.Equal("d?e%25.txt", List("onedrive", "c#").Single().Name);
            Storage(name).Delete();
            Assert.Empty(List("onedrive", "c#"));
        }

        [Fact]
        public void OneDrive_AMoveWhoseSourceCannotBeDeleted_Raises_AndKeepsOnlyTheSource()
        {
            On(new LockingOneDriveServer(), "ONEDRIVE_URL", () =>
            {
                Storage("onedrive/files/docs/a.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("a")));
                Storage("onedrive/files/moved?targetpath=files/moved").CreateFolder();
                Assert.ThrowsAny<WebException>(() => Storage("onedrive/files/docs/a.txt?targetpath=/files/moved/a.txt").MoveFile());
                Assert.Equal("a.txt", List("onedrive", "docs").Single().Name);
                Assert.Empty(List("onedrive", "moved"));
            });
        }

        [Fact]
        public void Azure_AMoveOfALeasedBlob_Raises_AndKeepsOnlyTheSource()
        {
            Storage("azure/files/leased/a.txt").Write(new MemoryStream(Encoding.UTF8.GetBytes("a")));
            CloudStorageAccount.Parse(_azureConnectionString).CreateCloudBlobClient().GetContainerReference("files")
                .GetBlockBlobReference("leased/a.txt").AcquireLease(null, null);
            Assert.ThrowsAny<StorageException>(() => Storage("azure/files/leased/a.txt?targetpath=/leased-moved/a.txt").MoveFile());
            Assert.Equal("a.txt", List("azure", "leased").Single().Name);
            Assert.Empty(List("azure", "leased-moved"));
        }
    }
}
