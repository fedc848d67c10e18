using C1.Web.Api.Storage.CloudStorage;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Download;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Upload;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace C1.Web.Api.Storage.CloudStorage
{
    /// <summary>
    ///  GoogleDriveStorage 
    /// </summary>
    public class GoogleDriveStorage : Legacy.ICloudStorage
    {
        #region Fields
        /// <summary>
        /// GoogleDrive Storage name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// GoogleDrive Storage itemid
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// GoogleDrive Storage path
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// GoogleDrive Storage target
        /// </summary>
        private string Target { get; set; }

        /// <summary>
        /// GoogleDrive UserCredential
        /// </summary>
        private UserCredential Credential { get; set; }

        /// <summary>
        /// GoogleDrive Storage application name
        /// </summary>
        private string ApplicationName { get; set; }

        /// <summary>
        /// GoogleDrive conection
        /// </summary>
        private DriveService DriveService { get; set; }

        /// <summary>
        /// GoogleDrive id of the copy that a move uploaded
        /// </summary>
        private string CopyId { get; set; }

        #endregion

        /// <summary>
        /// GoogleDriveStorage ctor
        /// </summary>
        [Obsolete]
        public GoogleDriveStorage(string name, string path, string itemId, DriveService driveService)
        {
            Name = name;
            Path = path;
            ItemId = itemId;
            DriveService = driveService;
        }
        
        /// <summary>
        /// googledrive storage ctor
        /// </summary>
        public GoogleDriveStorage(string name, UserCredential credential, string applicationName)
        {
            string name_Replace;
            string path;
            string itemId;
            string target;

            // Splits a name such as "folder/file.txt?itemID?abc?targetpath=dest/x" into file name,
            // container, item id and target folder.
            SeparateName(name, out name_Replace, out path, out itemId, out target);
            Name = name_Replace;
            Path = path;
            ItemId = itemId;
            Target = target;
            Credential = credential;
            ApplicationName = applicationName;
            DriveService = CreateNewClientInstance();
        }


        #region Utilities
        /// <summary>
        ///  seprate name and container name and fileid if needs
        /// </summary>
        private void SeparateName(string name, out string fileName, out string containerName, out string itemID, out string target)
        {
            itemID = null;

            // The '?'-segment that starts with "targetpath=" is taken as the target path, and only
            // the third '?'-segment is kept on the name, so the item id survives this step, whether
            // it comes before ("?itemID?abc?targetpath=...") or after ("?targetpath=...?itemID=abc").
            if (name.Contains("targetpath"))
            {
                var args_name = name.Split('?').ToArray();
                target = args_name.First(a => a.StartsWith("targetpath=")).Replace("targetpath=", "");
                name = args_name.FirstOrDefault() + "?" + args_name.Skip(2).FirstOrDefault();
            }
            else
            {
                target = "";
            }

            var temp = name.Split('/').ToArray();
            fileName = temp.Last();
            // Only the file name at the end is cut, so a folder whose name contains the file name
            // stays whole.
            containerName = name.Substring(0, name.Length - fileName.Length);
            if (containerName.LastOrDefault() == '/')
            {
                containerName = containerName.Substring(0, containerName.Length - 1);
            }
            if(target != "")
            {
                var args_temp = target.Split('/').ToArray();
                // The last target segment is dropped, so "a/b/file.txt" gives the folder "a/b".
                args_temp = args_temp.Take(args_temp.Count() - 1).ToArray();
                target = string.Join("/", args_temp.ToArray());
                if (target.LastOrDefault() == '/')
                {
                    target = target.Substring(0, target.Length - 1);
                }
            }

            if (fileName.IndexOf('?') != -1)
            {
                itemID = fileName.Split('?').LastOrDefault();
                // The segment after the last '?' is the item id, given as "itemID=abc" or, split on
                // '?' already, as "itemID?abc"; both give "abc", and no id gives "".
                itemID = itemID.Replace("itemID=", "");
                fileName = fileName.Split('?').FirstOrDefault();
            }
        }
        #endregion
        /// <summary>
        /// CreateNewClientInstance
        /// </summary>
        private DriveService CreateNewClientInstance()
        {
            // Each call builds a new DriveService on the same credential and application name.
            return new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = Credential,
                ApplicationName = ApplicationName,
            });
        }

        /// <summary>
        /// exist
        /// </summary>
        public bool Exists => true;

        /// <summary>
        /// ReadOnly
        /// </summary>
        public bool ReadOnly => true;

        /// <summary>
        /// Read GoogleDrive file
        /// </summary>
        public Stream Read()
        {
            // FindIdByName returns ItemId when one was parsed, so an explicit item id takes
            // precedence over a name search.
            var request = DriveService.Files.Get(FindIdByName(Name));

            var result = new MemoryStream();
            IDownloadProgress progress = request.Download(result);
            if (progress.Status == DownloadStatus.Failed) throw progress.Exception;

            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Write to GoogleDrive file
        /// </summary>
        public void Write(Stream stream)
        {
            WriteStream(stream, Path);
        }

        private void Write(Stream stream, bool removeFile = false)
        {
            if (removeFile)
            {
                WriteStream(stream, Target, removeFile);
                return;
            }

            WriteStream(stream, Path);
        }

        private void WriteStream(Stream stream, string target, bool removeFile = false)
        {
            string mimeType = Utilities.GetMimeMapping(Name);
            var body = new Google.Apis.Drive.v3.Data.File();
            body.Name = Name;
            body.Description = "My description";
            body.MimeType = mimeType;
            // The parent is looked up as a folder by its last path segment; when removeFile is
            // true the item id is skipped and the target folder is searched instead.
            body.Parents = new List<string> { FindIdByName(target, true, removeFile) };

            // The upload reads from the current position, so the stream is rewound in case it was
            // just filled.
            stream.Position = 0;
            FilesResource.CreateMediaUpload request = DriveService.Files.Create(body, stream, mimeType);
            IUploadProgress progress = request.Upload();
            if (progress.Status == UploadStatus.Failed) throw progress.Exception;
            if (removeFile) CopyId = request.ResponseBody.Id;
        }

        /// <summary>
        /// FindId
        /// </summary>
        private string FindIdByName(string name, bool isFolderSearch = false, bool removeFile = false)
        {
            string pageToken = null;
            string result = "";


            //  modify id of file while it is overriden
            if (!string.IsNullOrEmpty(ItemId) && !removeFile) return ItemId;
            // Only the last path segment is matched, so folders with the same name in different
            // places cannot be told apart.
            if (name.Contains("/"))
            {
                name = name.Split('/').Last();
            }

            // Every page is fetched even after a match, so when names repeat the last match on the
            // last matching page wins; "" is returned when nothing matches.
            do
            {
                FilesResource.ListRequest listRequest = DriveService.Files.List();

                if (isFolderSearch) listRequest.Q = "mimeType='application/vnd.google-apps.folder'";
                listRequest.Spaces = "drive";
                listRequest.Fields = "nextPageToken, files(id, name)";

                listRequest.PageToken = pageToken;

                FileList files = listRequest.Execute();

                foreach (var file in files.Files)
                {
                    if (file.Name == name)
                    {
                        result = file.Id;
                        pageToken = files.NextPageToken;

                        break;
                    }
                }
                pageToken = files.NextPageToken;
            } while (pageToken != null);

            return result;
        }

        /// <summary>
        /// Remove File
        /// </summary>
        public void Delete()
        {
            var request = DriveService.Files.Delete(FindIdByName(Name));
            request.Execute();
        }

        private void Delete(bool removeFile = false)
        {
            // With removeFile, only the copy that the move uploaded is deleted, by its id; there is
            // none when the upload failed.
            if (removeFile && CopyId == null) return;
            var request = DriveService.Files.Delete(removeFile ? CopyId : FindIdByName(Name));
            request.Execute();
        }

        /// <summary>
        /// List
        /// </summary>
        public List<ListResult> List()
        {
            // Search name query of containing folder.
            // FolderStorageItem searches whole google drive(recent> computerName> ...)
            // instead of folder that includes target file
            string q = string.Format("'{0}' in parents", FindIdByName(Name, true));
            FilesResource.ListRequest listRequest = DriveService.Files.List();
            listRequest.Q = q;

            listRequest.Spaces = "drive";
            listRequest.Fields = "nextPageToken, files(id, name, mimeType, size, modifiedTime)";

            FileList files = new FileList();
            files = listRequest.Execute();

            List<ListResult> result = new List<ListResult>();

            // Pages are read until NextPageToken is null.
            while (files.Files != null)
            {
                foreach (var file in files.Files)
                {
                    ListResult temp = new ListResult();
                    temp.Name = file.Name;
                    temp.ItemID = file.Id;
                    temp.Type = file.MimeType == "application/vnd.google-apps.folder" ? ResultType.Folder : ResultType.File;
                    // Items without a size, such as folders, are reported as 0 KB.
                    temp.Size = Utilities.ByteToKB(file.Size.HasValue ? file.Size.Value : 0);
                    temp.ModifiedDate = !file.ModifiedTime.HasValue ? "n/a" : file.ModifiedTime.Value.ToString("MM/dd/yyyy HH:mm:ss");
                    result.Add(temp);
                }

                if (files.NextPageToken == null) break;

                listRequest.PageToken = files.NextPageToken;
                files = listRequest.Execute();
            }

            return result;
        }

        /// <summary>
        /// cut and paste
        /// </summary>
        public void MoveFile()
        {
            var stream = Read();
            if (stream.Length != 0)
            {
                try
                {
                    // A fresh client is built before each step of the move.
                    DriveService = CreateNewClientInstance();

                    Write(stream, true);

                    DriveService = CreateNewClientInstance();

                    // The source is deleted only after the upload succeeds; if either step throws,
                    // the uploaded copy, if any, is deleted instead, and the exception is
                    // rethrown.
                    Delete();
                }
                catch (Exception)
                {
                    Delete(true);
                    throw;
                }
            }
        }

        /// <summary>
        /// createfolder
        /// </summary>
        public void CreateFolder()
        {
            var body = new Google.Apis.Drive.v3.Data.File();
            body.Name = Name;
            body.Description = "My description";
            body.MimeType = "application/vnd.google-apps.folder";
            // The new folder is created under the folder found by the last segment of Target.
            body.Parents = new List<string> { FindIdByName(Target, true) };
            FilesResource.CreateRequest request = DriveService.Files.Create(body);

            request.Execute();
        }
    }
}
