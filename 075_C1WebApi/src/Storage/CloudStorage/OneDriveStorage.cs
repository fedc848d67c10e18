/*
 * Reads, writes, deletes, lists and moves OneDrive files and creates folders through its REST API
 * with HttpWebRequest, addressing items by path under the drive root and passing the access token
 * as a query parameter. The constructor splits a name that carries a "?targetpath=" suffix into
 * the source Path and the destination Target, and every URL is built from one of these two.
 * MoveFile ties the calls together: it reads the source into memory, writes it to Target, then
 * deletes the source, and on failure deletes the Target copy instead.
 */
using C1.Web.Api.Storage.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace C1.Web.Api.Storage.CloudStorage
{
    /// <summary>
    /// OneDriveStorage 
    /// </summary>
    public class OneDriveStorage : Legacy.ICloudStorage
    {
        #region Fields
        /// <summary>
        /// OneDrive OneDriveStorage name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// OneDrive OneDriveStorage path
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// OneDrive OneDriveStorage access token
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// OneDrive file destination path to overrun
        /// </summary>
        private string Target { get; set; }

        /// <summary>
        /// Escaped path segments are appended directly to this base, so a value from ONEDRIVE_URL
        /// must also end with the root path prefix.
        /// </summary>
        private string OneDriveDefaultUrl = Environment.GetEnvironmentVariable("ONEDRIVE_URL") ?? "https://api.onedrive.com/v1.0/drive/root:/";
        #endregion

        /// <summary>
        /// odrivestorage ctor
        /// </summary>
        [Obsolete]
        public OneDriveStorage(string name, string filePath, string accessToken)
        {
            // Path is stored as given, without the '/' normalizing or target parsing of the other
            // constructor, and Target stays null.
            Name = name;
            Path = filePath;
            AccessToken = accessToken;
        }

        /// <summary>
        /// onedrive storage ctor
        /// </summary>
        public OneDriveStorage(string name, string accessToken)
        {
            name = name ?? string.Empty;

            string name_Replace;
            string path;
            string target = "";

            // Path gets '/' separators and no leading '/', so "\docs\a.txt" becomes "docs/a.txt";
            // Name keeps the raw form unless a target path is present.
            var temp = name.Replace("\\", "/").TrimStart('/');
            if (name.Contains("targetpath"))
            {
                // "docs/a.txt?targetpath=/backup/a.txt" gives container "docs", file "a.txt" and
                // target "backup/a.txt", so Name and Path are rebuilt as "docs/a.txt" without the
                // query part.
                Utilities.SeparateName(name, out name_Replace, out path, out target);
                name = path + "/" + name_Replace;
                temp = path + "/" + name_Replace.Replace("\\", "/").TrimStart('/');
            }

            Name = name;
            Path = temp;
            Target = target;
            AccessToken = accessToken;

        }

        /// <summary>
        /// exist
        /// </summary>
        public bool Exists
            => throw new NotSupportedException();

        /// <summary>
        /// ReadOnly
        /// </summary>
        public bool ReadOnly => true;

        /// <summary>
        /// Read OneDrive file
        /// </summary>
        public Stream Read()
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildPathUrl(false));
            httpWebRequest.KeepAlive = false;
            using (WebResponse getResponse = httpWebRequest.GetResponse())
            {
                using (Stream stream = getResponse.GetResponseStream())
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        // The whole body is read in one ReadBytes call of ContentLength bytes, and
                        // the returned MemoryStream starts at position 0 after all three readers
                        // are disposed.
                        return new MemoryStream(reader.ReadBytes((int)getResponse.ContentLength));
                    }
                }
            }
        }

        /// <summary>
        /// Write Files and Sizes to OneDrive file
        /// </summary>
        public void Write(Stream stream)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildPathUrl(false));
            WriteFile(stream, httpWebRequest);
        }

        private void Write(Stream stream, bool removeFile = false)
        {
            // With removeFile the upload URL is built from Target instead of Path; MoveFile uses
            // this to write the copy.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildPathUrl(false, removeFile));
            WriteFile(stream, httpWebRequest);
        }

        private void WriteFile(Stream stream, HttpWebRequest webRequest)
        {
            webRequest.KeepAlive = false;
            webRequest.Method = "PUT";
            // ContentLength comes from stream.Length, so the stream must support Length; it is
            // sent from position 0 in 1 MiB chunks, whatever its current position.
            webRequest.ContentLength = stream.Length;

            Stream outputStream = webRequest.GetRequestStream();
            stream.Position = 0;
            byte[] request = new byte[1048576 * 1];
            int bytesRead = 0;
            while ((bytesRead = stream.Read(request, 0, request.Length)) != 0)
            {
                outputStream.Write(request, 0, bytesRead);
            }
            outputStream.Close();
            // The response is not read, but GetResponse throws on an HTTP error, so a failed
            // upload still raises. It is closed so that its connection is freed.
            webRequest.GetResponse().Close();
        }

        /// <summary>
        /// Delete File
        /// </summary>
        public void Delete()
        {
            // The URL has no ":/content" suffix, so it names the item itself; the empty using only
            // disposes the response, and GetResponse throws a WebException on an error status.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildPathUrl(true, false));
            httpWebRequest.Method = "DELETE";
            httpWebRequest.KeepAlive = false;
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            {
            }
        }

        private void Delete(bool removeFile = false)
        {
            // With removeFile the item at Target is deleted, which is how MoveFile removes the
            // copy after a failure.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildPathUrl(true, removeFile));
            httpWebRequest.Method = "DELETE";
            httpWebRequest.KeepAlive = false;
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            {
            }
        }

        private string BuildPathUrl(bool isDeleteRequest, bool removeFile = false)
        {
            string path = removeFile ? Target : Path;
            var url = ":/content";
            if (isDeleteRequest) url = "";

            // Each '/'-segment is escaped on its own so the separators survive: Path "docs/my
            // file.txt" gives "root:/docs/my%20file.txt:/content?access_token=...", and deletes
            // drop ":/content".
            return OneDriveDefaultUrl + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)) + url + "?access_token=" + AccessToken;
        }

        /// <summary>
        /// List
        /// </summary>
        public List<ListResult> List()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OneDriveDefaultUrl + string.Join("/", Path.Split('/').Select(Uri.EscapeDataString)) + ":/children?access_token=" + AccessToken);
            request.KeepAlive = false;
            request.Method = "GET";

            List<ListResult> result = new List<ListResult>();
            using (WebResponse getRespone = request.GetResponse())
            {
                using (StreamReader reader = new StreamReader(getRespone.GetResponseStream()))
                {
                    RootObject temp = JsonConvert.DeserializeObject<RootObject>(reader.ReadToEnd());
                    foreach (var item in temp.value)
                    {
                        ListResult temp_result = new ListResult();
                        temp_result.Name = item.name;
                        // A null folder member marks a file; only files get a size and a date.
                        if(item.folder == null)
                        {
                            temp_result.Type = ResultType.File;
                            temp_result.Size = Utilities.ByteToKB(item.size);
                            // In a custom format, '/' and ':' are replaced by the current
                            // culture's date and time separators.
                            temp_result.ModifiedDate = item.lastModifiedDateTime.ToString("MM/dd/yyyy HH:mm:ss");
                        }
                        else
                        {
                            temp_result.Type = ResultType.Folder;
                        }
                        result.Add(temp_result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// cut and paste
        /// </summary>
        public void MoveFile()
        {
            var stream = Read();
            // An empty source is neither copied nor deleted, so MoveFile returns without changes.
            if (stream.Length != 0)
            {
                try
                {
                    Write(stream, true);
                    // The source is deleted only after the write succeeds; on failure the copy at
                    // Target is deleted and the exception is rethrown.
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
            string path, name;
            // Path "docs/reports" gives parent "docs" and folder name "reports"; the name is
            // posted to the parent's children URL.
            getPathAndName(Path, out path, out name);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OneDriveDefaultUrl + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)) + ":/children?access_token=" + AccessToken);
            request.ContentType = "application/json";
            request.Method = "POST";

            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                // JsonConvert.ToString quotes and escapes the name, so quotes or backslashes in it
                // still give valid JSON.
                string json = "{\"name\":" + JsonConvert.ToString(name) + ",\"folder\" : { \"childCount\" : 0 }}";
                streamWriter.Write(json);
                streamWriter.Flush();
                streamWriter.Close();
            }

            // GetResponse has already thrown if creation failed with an error status; the body is
            // only read to its end.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
            {
                streamReader.ReadToEnd();
            }
        }

        /// <summary>
        /// The last '/'-segment is the name and the rest, rejoined, is the path; input with no '/'
        /// gives an empty path.
        /// </summary>
        private void getPathAndName(string input, out string path, out string name)
        {
            string[] input_Temp = input.Split('/').ToArray();
            name = input_Temp.Last();
            var path_Temp = input_Temp.Take(input_Temp.Count() - 1).ToArray();
            path = string.Join("/", path_Temp.ToArray());
        }
    }
}
