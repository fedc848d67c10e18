/*
 * Implements file storage over Dropbox. DropBoxStorageProvider holds an access token and
 * application name and builds a DropBoxStorage for each name, with a new DropboxClientConfig on
 * each call. The storage splits that name into its Dropbox path (Name), a folder (Path) and a move
 * Target, and addresses each call to a slash followed by Name or Target. Reads buffer the download
 * in memory and writes overwrite. MoveFile reads, writes to Target and deletes the source,
 * rebuilding the client before each step and deleting Target if a step throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.FileProperties;
using Dropbox.Api.Files;

namespace C1.Web.Api.Storage.CloudStorage
{
    using Legacy;

    public class DropBoxStorage : ICloudStorage
    {
        /// <summary>
        /// The client of the account, shared by the instance's calls.
        /// </summary>
        private DropboxClient DBClient;
        public string Name { get; private set; }
        public string Path { get; set; }
        private string Target { get; set; }
        private string AccessToken { get; set; }
        private DropboxClientConfig ClientConfig { get; set; }
        /// <summary>
        /// Uses the name unparsed and a client supplied by the caller; Target, AccessToken and
        /// ClientConfig stay null with this constructor.
        /// </summary>
        [Obsolete]
        public DropBoxStorage(string name, string path, DropboxClient dbClient)
        {
            Name = name;
            Path = path;
            DBClient = dbClient;
        }
        public DropBoxStorage(string name, string accessToken, DropboxClientConfig clientConfig)
        {
            string path, folder, target;
            // Name takes the path output, Path the folder output and Target the target output.
            Utilities.SeparateName(name, out path, out folder, out target);
            Name = path;
            Path = folder;
            Target = target;
            AccessToken = accessToken;
            ClientConfig = clientConfig;
            DBClient = new DropboxClient(AccessToken, ClientConfig);
        }
        /// <summary>
        /// Both values are constants; Exists does not query Dropbox.
        /// </summary>
        public bool Exists => true;
        public bool ReadOnly => true;
        public Stream Read() 
        {
            return ReadStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
        private async Task<Stream> ReadStreamAsync()
        {
            MemoryStream stream = new MemoryStream();
            // The download is copied into memory. The returned stream is rewound to its start.
            using (var response = await DBClient.Files.DownloadAsync("/" + Name).ConfigureAwait(false))
            {
                (await response.GetContentAsStreamAsync().ConfigureAwait(false)).CopyTo(stream);
            }
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// Rewinds the stream and uploads it with Overwrite and no autorename, so an existing file
        /// at the path is replaced rather than renamed.
        /// </summary>
        private async Task UploadAsync(Stream stream, bool moveFile = false)
        {
            // moveFile true writes to Target, as MoveFile's copy step does.
            var name = moveFile ? Target : Name;
            stream.Position = 0;
            // don't forget to use the same clientConfig to avoid exception
            {
                await DBClient.Files.UploadAsync("/" + name, autorename: false, mode: WriteMode.Overwrite.Instance, body: stream).ConfigureAwait(false);
            }
        }
        public void Write(Stream stream)
        {
            this.UploadAsync(stream).Wait();
        }
        private void Write(Stream stream, bool moveFile=false)
        {
            this.UploadAsync(stream, moveFile).Wait();
        }
        /// <summary>
        /// Deletes Name, or Target when moveFile is true; DeleteV2 removes either a file or a
        /// folder together with its contents.
        /// </summary>
        private async Task DeleteAsync(bool moveFile = false)
        {
            var name = moveFile ? Target : Name;
            {
                await DBClient.Files.DeleteV2Async("/" + name).ConfigureAwait(false);
            }
        }
        public void Delete()
        {
            this.DeleteAsync().Wait();
        }
        private void Delete(bool moveFile = false)
        {
            this.DeleteAsync(moveFile).Wait();
        }
        /// <summary>
        /// Blocks until the listing is returned and mapped.
        /// </summary>
        public List<ListResult> List()
        {
            return ListFileAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
        private async Task<List<ListResult>> ListFileAsync()
        {
            ListFolderResult list = new ListFolderResult();
            {
                // The listing is non-recursive, so only the direct children of Name are returned.
                list = await DBClient.Files.ListFolderAsync("/" + Name, recursive:false).ConfigureAwait(false);
            }
            var results = new List<ListResult>();
            foreach (var item in list.Entries)
            {
                ListResult result = new ListResult();
                result.Name = item.Name;
                if (item.IsFolder)
                {
                    result.Type = ResultType.Folder;
                }
                else
                {
                    result.Type = ResultType.File;
                    FileMetadata file = item.AsFile;
                    // Size is reported in KB, as the other providers report it.
                    result.Size = Utilities.ByteToKB((long)file.Size);
                    // ServerModified is written in the same format the other providers use.
                    result.ModifiedDate = file.ServerModified.ToString("MM/dd/yyyy HH:mm:ss");
                }
                results.Add(result);
            }
            return results;
        }
        /// <summary>
        /// A zero-length file is not moved: the method returns without writing or deleting
        /// anything.
        /// </summary>
        public void MoveFile()
        {
            var stream = this.Read();
            if (stream.Length > 0)
            {
                try
                {
                    DBClient = new DropboxClient(AccessToken, ClientConfig);
                    this.Write(stream, true);
                    DBClient = new DropboxClient(AccessToken, ClientConfig);
                    this.Delete();
                }
                catch (Exception)
                {
                    // On any failure the Target copy is deleted and the exception is rethrown, so
                    // the source stays in place.
                    this.Delete(true);
                    throw;
                }
            }
        }

        public void CreateFolder()
        {
            // Starts a folder batch for the single path /Name and blocks on EndCreateFolderBatch
            // until that call returns.
            var task = DBClient.Files.BeginCreateFolderBatch(new List<string>() { "/" + Name});
            DBClient.Files.EndCreateFolderBatch(task);
        }
    }

    /// <summary>
    /// Builds one DropBoxStorage per name from the stored token and application name;
    /// GetDirectoryStorage is not supported and throws.
    /// </summary>
    public class DropBoxStorageProvider : IStorageProvider
    {
        public string AccessToken;
        public string ApplicationName;
        public DropBoxStorageProvider(string accesstoken, string applicationName = "C1WebApi")
        {
            AccessToken = accesstoken;
            ApplicationName = applicationName;
        }
        public IDirectoryStorage GetDirectoryStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            throw new NotImplementedException();
        }
        public IFileStorage GetFileStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            // Each storage gets its own config and reuses it for every client it builds, including
            // the ones MoveFile rebuilds.
            var clientConfig = new DropboxClientConfig(ApplicationName, 1);
            return new DropBoxStorage(name, AccessToken, clientConfig);
        }
    }
}
