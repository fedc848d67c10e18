/*
 * Implements file storage over Azure Blob Storage. AzureStorageProvider keeps a connection string
 * and creates an AzureStorage for each name. The storage splits that name into a blob path (Name),
 * a container (Path) and a move Target, and holds a block blob reference for Name. Reads and
 * writes pass whole blobs through memory, folders are blob name prefixes ending in a slash, and
 * deletes remove the blob plus everything under its prefix. MoveFile copies to Target and then
 * deletes the source, deleting the Target copy if either step throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace C1.Web.Api.Storage.CloudStorage
{
    using Legacy;

    public class AzureStorage : ICloudStorage
    {
        private const int MaxEvent = 10000;
        /// <summary>
        /// Name of the empty blob that CreateFolder writes so a prefix exists; List and
        /// ReadTrafficReportsAsync skip it.
        /// </summary>
        private const string DummyFileName = "pleaseIgnoreMeIfYouSee.txt";
        public string Name { get; private set; }
        public string Path { get; set; }
        private string Target { get; set; }
        private string ConnectionString { get; set; }
        private CloudStorageAccount CloudStorageAccount { get; set; }
        private CloudBlobClient BlobClient { get; set; }
        private CloudBlobContainer CloudBlobContainer { get; set; }
        /// <summary>
        /// The blob that reads, writes and deletes act on. Delete(true) and CreateFolder repoint
        /// it, so after those calls it no longer refers to Name.
        /// </summary>
        private CloudBlockBlob BlockBlob { get; set; }

        /// <summary>
        /// Uses the name and container unparsed; Target and ConnectionString stay null with this
        /// constructor.
        /// </summary>
        [Obsolete]
        public AzureStorage(string name, string path, string connectionString)
        {
            Name = name;
            Path = path;
            CloudStorageAccount = CloudStorageAccount.Parse(connectionString);
            BlobClient = CloudStorageAccount.CreateCloudBlobClient();
            CloudBlobContainer = BlobClient.GetContainerReference(Path);
            BlockBlob = CloudBlobContainer.GetBlockBlobReference(Name);
        }
        public AzureStorage(string name, string connectionString)
        {
            string path, container, target;
            // Name takes the path output, Path the container output and Target the target output,
            // so Path holds a container name here, not a blob path.
            Utilities.SeparateName(name, out path, out container, out target);
            Name = path;
            Path = container;
            Target = target;
            ConnectionString = connectionString;
            CloudStorageAccount = CloudStorageAccount.Parse(connectionString);
            BlobClient = CloudStorageAccount.CreateCloudBlobClient();
            CloudBlobContainer = BlobClient.GetContainerReference(Path);
            BlockBlob = CloudBlobContainer.GetBlockBlobReference(Name);
        }
        private CloudBlockBlob CreateNewInstance(string pathTarget)
        {
            return CloudBlobContainer.GetBlockBlobReference(pathTarget);
        }
        /// <summary>
        /// Asks the service whether the blob at Name exists, blocking the caller until it answers.
        /// </summary>
        public bool Exists => ExistsAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        public bool ReadOnly => true;
        public Stream Read()
        {
            var stream = new System.IO.MemoryStream();
            // Downloads the whole blob into memory and rewinds, so callers read from the start.
            BlockBlob.DownloadToStream(stream);
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// Creates the container when it is missing and, only when it was just created, grants
        /// public read access to its blobs.
        /// </summary>
        private async Task<CloudBlobContainer> CreateIfNotExistsAsync()
        {
            if (await CloudBlobContainer.CreateIfNotExistsAsync().ConfigureAwait(false))
            {
                await CloudBlobContainer.SetPermissionsAsync(new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Blob }).ConfigureAwait(false);
            }
            return CloudBlobContainer;
        }
        private async Task UploadFromByteArrayAsync(Stream stream)
        {
            stream.Position = 0;
            // The whole stream is buffered into a byte array, read in chunks of the blob's write
            // size, and count uses stream.Length, so the stream must be seekable and fully
            // readable from position 0.
            await BlockBlob.UploadFromByteArrayAsync(ReadFully(stream, BlockBlob.StreamWriteSizeInBytes), index: 0, count: (int)stream.Length).ConfigureAwait(false);
        }
        private async Task<bool> ExistsAsync()
        {
            return await BlockBlob.ExistsAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// blobTarget is the source here and blobCopy the destination; the source's full content is
        /// buffered and then uploaded.
        /// </summary>
        private async Task CopyAsync(CloudBlockBlob blobCopy, CloudBlockBlob blobTarget)
        {
            using (var sourceStream = await blobTarget.OpenReadAsync().ConfigureAwait(false))
            {
                await blobCopy.UploadFromByteArrayAsync(ReadFully(sourceStream, blobCopy.StreamWriteSizeInBytes), index: 0, count: (int)sourceStream.Length).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Deletes the blob at Name if present, then every blob under Name/ at any depth, so a
        /// folder path removes the folder's contents.
        /// </summary>
        private async Task DeleteIfExistsAsync()
        {
            await BlockBlob.DeleteIfExistsAsync().ConfigureAwait(false);
            // A non-flat listing returns a directory item for each sub-prefix, and those are
            // handled recursively.
            foreach (IListBlobItem item in CloudBlobContainer.ListBlobs(Name + "/", false))
            {
                if (item.GetType() == typeof(CloudBlobDirectory))
                {
                    DeleteDirectoryRecursive((CloudBlobDirectory)item);
                }
                else
                {
                    ((CloudBlockBlob)item).Delete();
                }
            }
        }
        /// <summary>
        /// Handles one prefix level per call and recurses into deeper levels; items of any other
        /// type are skipped.
        /// </summary>
        private static void DeleteDirectoryRecursive(CloudBlobDirectory directory)
        {
            foreach (IListBlobItem item in directory.ListBlobs(false))
            {
                if (item.GetType() == typeof(CloudBlockBlob))
                {
                    ((CloudBlockBlob)item).Delete();

                }
                else if (item.GetType() == typeof(CloudBlobDirectory))
                {
                    DeleteDirectoryRecursive((CloudBlobDirectory)item);
                }
            }
        }
        public void Write(Stream stream)
        {
            WriteBlob(stream);
        }
        private void WriteBlob(Stream stream)
        {
            // The content type is derived from Name's extension and set before the upload, so the
            // blob is stored with it.
            BlockBlob.Properties.ContentType = Utilities.GetMimeMapping(Name);
            this.UploadFromByteArrayAsync(stream).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Reads input to its end in chunks of size bytes. For example, a 10 MB stream read with a
        /// 4 MB size takes three reads that return data, then one read that returns zero and ends
        /// the loop.
        /// </summary>
        private static byte[] ReadFully(Stream input, int size)
        {
            byte[] buffer = new byte[size];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, size)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
        public void Delete()
        {
            this.DeleteIfExistsAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// With moveFile true the blob reference is switched to Target first, so Target and its
        /// prefix are deleted instead of Name. The reference is not switched back afterward.
        /// </summary>
        private void Delete(bool moveFile = false)
        {
            if (moveFile)
                BlockBlob = CloudBlobContainer.GetBlockBlobReference(Target);
            this.DeleteIfExistsAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Lists the immediate children of Name/ through a non-flat listing.
        /// </summary>
        public List<ListResult> List()
        {
            var list = new List<ListResult>();
            foreach (IListBlobItem item in CloudBlobContainer.ListBlobs(Name + "/", false))
            {
                ListResult result = new ListResult();
                if (item.GetType() == typeof(CloudBlobDirectory))
                {
                    CloudBlobDirectory directory = (CloudBlobDirectory)item;
                    // A directory prefix docs/img/ under the Name docs yields img: the leading
                    // Name is cut off and the slashes are removed.
                    result.Name = directory.Prefix.ToString().Substring(Name.Length).Replace("/", "");
                    result.Type = ResultType.Folder;
                }
                else
                {
                    CloudBlob blob = (CloudBlob)item;
                    // FetchAttributes makes one extra call per blob so that size and modified date
                    // are filled in.
                    blob.FetchAttributes();
                    // FetchAttributes has filled in the properties, so the length and
                    // last-modified date read here are current.
                    result.Size = Utilities.ByteToKB(blob.Properties.Length);
                    result.ModifiedDate = !blob.Properties.LastModified.HasValue ? "n/a" : blob.Properties.LastModified.Value.ToString("MM/dd/yyyy HH:mm:ss");
                    // The blob docs/a.txt under the Name docs becomes a.txt, dropping Name and the
                    // slash that follows it.
                    result.Name = blob.Name.Substring(Name.Length + 1);
                    result.Type = ResultType.File;
                }
                if (result.Name != DummyFileName)
                    list.Add(result);
            }
            return list;
        }
        /// <summary>
        /// Uses the same mapping as List but pages through segments, appending to the caller's
        /// list. It stops after maxEvents items, and that count includes skipped placeholders.
        /// </summary>
        private async Task<List<ListResult>> ReadTrafficReportsAsync(CloudBlobContainer container, int maxEvents, List<ListResult> resultList)
        {
            int count = 0;
            BlobContinuationToken continuationToken = null;
            do
            {
                BlobResultSegment resultSegment = await container.ListBlobsSegmentedAsync(Name + "/", continuationToken);
                continuationToken = resultSegment.ContinuationToken;
                foreach (var blobItem in resultSegment.Results)
                {
                    ListResult result = new ListResult();
                    if (blobItem is CloudBlobDirectory)
                    {
                        CloudBlobDirectory directory = (CloudBlobDirectory)blobItem;
                        result.Name = directory.Prefix.ToString().Substring(Name.Length).Replace("/", "");
                        result.Type = ResultType.Folder;
                    }
                    else
                    {
                        CloudBlob blob = (CloudBlob)blobItem;
                        blob.FetchAttributes();
                        result.Size = Utilities.ByteToKB(blob.Properties.Length);
                        result.ModifiedDate = !blob.Properties.LastModified.HasValue ? "n/a" : blob.Properties.LastModified.Value.ToString("MM/dd/yyyy HH:mm:ss");
                        result.Name = blob.Name.Substring(Name.Length + 1);
                        result.Type = ResultType.File;
                    }
                    if (result.Name != DummyFileName)
                        resultList.Add(result);
                    count++;
                    // The break leaves only the current segment; the loop condition then ends the
                    // paging as well.
                    if (count >= maxEvents)
                    {
                        break;
                    }
                }
            } while (continuationToken != null && count < maxEvents);
            return resultList;
        }
        /// <summary>
        /// If the copy or the delete throws, the catch deletes the blob at Target and rethrows, so
        /// the source stays and any partial copy is removed.
        /// </summary>
        public void MoveFile()
        {
            try
            {
                // The content is copied into a new blob at Target. The source is then deleted.
                var blobCopy = CloudBlobContainer.GetBlockBlobReference(Target);
                BlockBlob.Properties.ContentType = Utilities.GetMimeMapping(Name);
                this.CopyAsync(blobCopy, BlockBlob).ConfigureAwait(false).GetAwaiter().GetResult();
                // Delete removes the source blob and anything under its prefix.
                this.Delete();
            }
            catch (Exception)
            {
                this.Delete(true);
                throw;
            }
        }

        public void CreateFolder()
        {
            // A folder is an empty blob at Name/placeholder; BlockBlob stays pointed at that blob
            // afterward.
            BlockBlob = CloudBlobContainer.GetBlockBlobReference(Name + "/" + DummyFileName);
            BlockBlob.UploadFromByteArray(new byte[0], 0, 0);
        }
    }

    /// <summary>
    /// Creates one AzureStorage per name from the stored connection string; GetDirectoryStorage is
    /// not supported and throws.
    /// </summary>
    public class AzureStorageProvider : IStorageProvider
    {
        internal string ConnectionString { get; set; }
        public AzureStorageProvider(string connectionString)
        {
            ConnectionString = connectionString;
        }
        public IDirectoryStorage GetDirectoryStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            throw new NotImplementedException();
        }
        public IFileStorage GetFileStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            return new AzureStorage(name, ConnectionString);
        }
    }
}
