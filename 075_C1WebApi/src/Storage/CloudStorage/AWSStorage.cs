/*
 * Implements file storage over an Amazon S3 bucket. AWSStorageProvider holds the credentials,
 * bucket and region config, and creates an AWSStorage for each requested name. That storage parses
 * the name into its object key (Name) and a Target key used by moves. Reads copy the object into
 * memory, writes go through TransferUtility, and deletes remove the key and then any objects under
 * it as a folder. The public methods other than List block on private async versions, and MoveFile
 * chains Read, a write to Target and Delete, rebuilding the S3 client between steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using Amazon.S3.Transfer;

namespace C1.Web.Api.Storage.CloudStorage
{
    using Legacy;

    /// <summary>
    /// Represents one S3 object or folder key in one bucket. The S3Client property is replaced
    /// during MoveFile, so it does not stay fixed for the instance's life.
    /// </summary>
    public class AWSStorage : ICloudStorage
    {
        public string Name { get; private set; }
        public string Path { get; set; }
        private string BucketName { get; set; }
        private AmazonS3Client S3Client { get; set; }
        private string AccessKey { get; set; }
        private string SecretKey { get; set; }
        private string Target { get; set; }
        private AmazonS3Config Config { get; set; }
        /// <summary>
        /// Name of the empty placeholder object that CreateFolder uploads so a folder key exists;
        /// List hides entries with this name.
        /// </summary>
        private string DummyFileName = "pleaseIgnoreMeImDummyFile.txt";
        /// <summary>
        /// Uses the name unparsed and a client supplied by the caller; Target, the keys and Config
        /// stay null with this constructor.
        /// </summary>
        [Obsolete]
        public AWSStorage(string name, string bucketName, AmazonS3Client s3Client)
        {
            Name = name;
            BucketName = bucketName;
            S3Client = s3Client;
        }
        public AWSStorage(string name, string bucketName, string accessKey, string secretKey, AmazonS3Config config)
        {
            string path, container, target;
            // Name takes the path output and Target the target output; the container output is not
            // used, since the bucket comes from the provider.
            Utilities.SeparateName(name, out path, out container, out target);
            Name = path;
            BucketName = bucketName;
            AccessKey = accessKey;
            SecretKey = secretKey;
            Config = config;
            Target = target;
            // The keys and config are kept on the instance so that MoveFile can build a fresh
            // client from them later.
            S3Client = new AmazonS3Client(AccessKey, SecretKey, Config);
        }
        /// <summary>
        /// Both values are constants; Exists does not query the bucket.
        /// </summary>
        public bool Exists => true;
        public bool ReadOnly => true;
        public Stream Read()
        {
            // Blocks the caller until the download is fully buffered; ConfigureAwait(false) inside
            // keeps the continuation off a captured context while this thread waits.
            return ReadStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
        private async Task<Stream> ReadStreamAsync()
        {
            var stream = new MemoryStream();
            GetObjectRequest request = new GetObjectRequest
            {
                BucketName = BucketName,
                Key = Name
            };
            // The response stream is copied into memory so that it can be disposed here. The
            // returned MemoryStream is rewound to its start.
            using (GetObjectResponse response = S3Client.GetObject(request))
            {
                await response.ResponseStream.CopyToAsync(stream).ConfigureAwait(false);
            }
            stream.Position = 0;
            return stream;
        }
        public void Write(Stream stream)
        {
            // Uploads to Name. The stream is rewound first and disposed afterward, so the caller
            // cannot reuse it.
            this.UploadAsync(stream).Wait();
        }
        private void Write(Stream stream, bool removeFile = false)
        {
            this.UploadAsync(stream, removeFile).Wait();
        }
        private async Task UploadAsync(Stream stream, bool removeFile = false)
        {
            // removeFile selects the destination key: true writes to Target, as MoveFile does, and
            // false writes to Name.
            string name = removeFile ? Target : Name;
            stream.Position = 0;
            // The using disposes the caller's stream once the upload finishes or fails.
            using (stream)
            {
                using (TransferUtility transfer = new TransferUtility(S3Client))
                    await transfer.UploadAsync(stream, BucketName, name).ConfigureAwait(false);         
            }
        }
        /// <summary>
        /// Deletes the object at the chosen key, then treats the same key as a directory and
        /// removes everything beneath it recursively, so one call covers both files and folders.
        /// </summary>
        private async Task DeleteAsync(bool removeFile = false)
        {
            var key = removeFile ? Target : Name;
            DeleteObjectRequest request = new DeleteObjectRequest
            {
                BucketName = BucketName,
                Key = key,
            };
            // don't forget to add ConfigureAwait, and revert the S3Client after operation, because after transfer utility dispose S3Client it also disposed.
            await S3Client.DeleteObjectAsync(request).ConfigureAwait(false);

            // Delete folder if exist similar with Azure. In S3, a bucket name must be unique globally , 
            // may cause exception if bucketname not unique -> but the BucketName is already unique assigned in AWSStorageProvider
            S3DirectoryInfo folder = new S3DirectoryInfo(S3Client, BucketName, request.Key);
            folder.Delete(true); // true for recursive
        }
        public void Delete()
        {
            this.DeleteAsync().Wait();
        }

        private void Delete(bool removeFile = false)
        {
            this.DeleteAsync(removeFile).Wait();
        }
        /// <summary>
        /// Lists the immediate children of the folder at Name.
        /// </summary>
        public List<ListResult> List()
        {
            // convert URL separators to path separators
            var fixedUrl = Name.Replace("/", @"\");
            // S3DirectoryInfo takes backslash-separated keys, hence the replacement; for example
            // docs/img becomes docs\img.
            S3DirectoryInfo root = new S3DirectoryInfo(this.S3Client, this.BucketName, fixedUrl);
            var results = new List<ListResult>();
            foreach (IS3FileSystemInfo info in root.GetFileSystemInfos())
            {
                ListResult result = new ListResult();
                result.Name = info.Name;
                if (info.Type == FileSystemType.File)
                {
                    result.Type = ResultType.File;
                    // The UTC time is written in MM/dd/yyyy HH:mm:ss, the same format the other
                    // providers use.
                    result.ModifiedDate = info.LastWriteTimeUtc.ToString("MM/dd/yyyy HH:mm:ss");
                    S3FileInfo file = (S3FileInfo)info;
                    // The size comes from Utilities.ByteToKB, so it is in the unit that helper
                    // returns, not in bytes.
                    result.Size = Utilities.ByteToKB(file.Length);
                }
                else
                {
                    result.Type = ResultType.Folder;
                }
                // A folder made by CreateFolder holds only the placeholder, so it lists as empty.
                if(result.Name != DummyFileName)
                    results.Add(result);
            }
            return results;
        }
        private async Task ListingObjectsAsync()
        {
            try
            {
                ListObjectsV2Request request = new ListObjectsV2Request
                {
                    BucketName = BucketName,
                    
                    MaxKeys = 10000
                };
                ListObjectsV2Response response;
                do
                {
                    response = await S3Client.ListObjectsV2Async(request);

                    // Process the response.
                    foreach (S3Object entry in response.S3Objects)
                    {
                        System.Console.WriteLine("key = {0} size = {1}",
                            entry.Key, entry.Size);
                    }
                    System.Console.WriteLine("Next Continuation Token: {0}", response.NextContinuationToken);
                    // Passing the continuation token back requests the next page; the loop stops
                    // once a response is no longer truncated.
                    request.ContinuationToken = response.NextContinuationToken;
                } while (response.IsTruncated);
            }
            catch (AmazonS3Exception amazonS3Exception)
            {
                System.Console.WriteLine("S3 error occurred. Exception: " + amazonS3Exception.ToString());
                System.Console.ReadKey();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception: " + e.ToString());
                System.Console.ReadKey();
            }
        }
        /// <summary>
        /// Copies the object to Target, then deletes the source. If the read yields zero bytes
        /// nothing happens, so an empty object is not moved. If the write or the delete throws, the
        /// object at Target is deleted and the exception is rethrown, so the source stays and the
        /// copy is removed.
        /// </summary>
        public void MoveFile()
        {
            var stream = this.Read();
            if (stream.Length > 0)
            {
                try
                {
                    this.Write(stream, true);
                    // don't know why but this is needed.
                    S3Client = new AmazonS3Client(AccessKey, SecretKey, Config);
                    this.Delete();
                }
                catch (Exception)
                {
                    this.Delete(true);
                    throw;
                }
            }
        }

        public void CreateFolder()
        {
            CreateFolderAsync().Wait();
        }

        /// <summary>
        /// S3 keys have no real directories, so a folder is represented by an empty object at
        /// Name/placeholder.
        /// </summary>
        private async Task CreateFolderAsync()
        {
            using (TransferUtility transfer = new TransferUtility(S3Client))
                await transfer.UploadAsync(new MemoryStream(), BucketName, Name + "/" + DummyFileName).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Holds the account settings and creates one AWSStorage per requested name;
    /// GetDirectoryStorage is not supported and throws.
    /// </summary>
    public class AWSStorageProvider : IStorageProvider
    {
        private string BucketName { get; set; }
        private string AccessKey { get; set; }
        private string SecretKey { get; set; }
        private AmazonS3Config Config { get; set; }
        public AWSStorageProvider(string accessKey, string secretKey, string bucketName, string region)
        {
            BucketName = bucketName;
            AmazonS3Config config = new AmazonS3Config();
            // GetBySystemName maps a region string such as us-east-1 to its endpoint.
            config.RegionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
            AccessKey = accessKey;
            Config = config;
            SecretKey = secretKey;
        }
        public IDirectoryStorage GetDirectoryStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            throw new NotImplementedException();
        }
        public IFileStorage GetFileStorage(string name, System.Collections.Specialized.NameValueCollection args = null)
        {
            return new AWSStorage(name, BucketName, AccessKey, SecretKey, Config);
        }
    }
}
