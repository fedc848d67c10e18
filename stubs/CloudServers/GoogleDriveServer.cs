// Stand-in for the Google Drive API v3 server: the files calls that the Google.Apis.Drive.v3
// stand-in sends (list with a parent or folder query, get with alt=media, create, resumable
// upload, delete). Items have ids and parents; their contents are kept as files in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CloudServers
{
    public class GoogleDriveServer : LoopbackServer
    {
        private const string FolderType = "application/vnd.google-apps.folder";
        private readonly Dictionary<string, JObject> _items = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> _uploads = new Dictionary<string, JObject>();
        private int _next;

        public GoogleDriveServer(string folder) : base(folder)
        {
        }

        public override string Url
        {
            get { return "http://127.0.0.1:" + Port + "/drive/v3/"; }
        }

        protected override void Handle(HttpListenerContext context, string path)
        {
            var query = context.Request.QueryString;
            var method = context.Request.HttpMethod;
            lock (_items)
            {
                if (path == "/upload/drive/v3/files" && method == "POST")
                {
                    var id = "upload" + (++_next);
                    _uploads[id] = Json<JObject>(context);
                    File.WriteAllBytes(Content(id), new byte[0]);
                    context.Response.Headers["Location"] = "http://127.0.0.1:" + Port + path + "?uploadType=resumable&upload_id=" + id;
                    Reply(context, 200, new byte[0], "text/plain");
                }
                else if (path == "/upload/drive/v3/files" && method == "PUT")
                {
                    Upload(context, query["upload_id"]);
                }
                else if (path == "/drive/v3/files" && method == "GET")
                {
                    IEnumerable<JObject> files = _items.Values;
                    // Only a parent clause and the folder mimeType clause of q are applied, unlike
                    // Drive, which applies the whole query, such as name or trashed terms.
                    var q = query["q"] ?? "";
                    var parent = Regex.Match(q, @"'([^']*)' in parents");
                    if (parent.Success) files = files.Where(f => f["parents"].Values<string>().Contains(parent.Groups[1].Value));
                    if (q.Contains("mimeType='" + FolderType + "'")) files = files.Where(f => (string)f["mimeType"] == FolderType);
                    // Every match comes in one reply with no nextPageToken, whereas Drive pages
                    // its results.
                    Reply(context, 200, new { files });
                }
                else if (path == "/drive/v3/files" && method == "POST")
                {
                    Reply(context, 200, Add(Json<JObject>(context)));
                }
                else if (path.StartsWith("/drive/v3/files/"))
                {
                    var id = path.Substring("/drive/v3/files/".Length);
                    JObject item;
                    if (!_items.TryGetValue(id, out item))
                    {
                        Reply(context, 404, new { error = new { code = 404, message = "File not found: " + id } });
                    }
                    else if (method == "DELETE")
                    {
                        Delete(id);
                        Reply(context, 204, new byte[0], "text/plain");
                    }
                    else if (query["alt"] == "media")
                    {
                        Reply(context, 200, File.ReadAllBytes(Content(id)), (string)item["mimeType"]);
                    }
                    else Reply(context, 200, item);
                }
                else Reply(context, 404, new { error = new { code = 404, message = "Not found: " + path } });
            }
        }

        /// <summary>
        /// Appends a chunk to the upload; the last chunk creates the file.
        /// </summary>
        private void Upload(HttpListenerContext context, string uploadId)
        {
            var content = Content(uploadId);
            using (var stream = new FileStream(content, FileMode.Append))
            {
                var body = Body(context);
                stream.Write(body, 0, body.Length);
            }
            var length = new FileInfo(content).Length;
            var range = Regex.Match(context.Request.Headers["Content-Range"] ?? "", @"/(\d+)$");
            if (range.Success && length < long.Parse(range.Groups[1].Value))
            {
                context.Response.Headers["Range"] = "bytes=0-" + (length - 1);
                Reply(context, 308, new byte[0], "text/plain");
                return;
            }
            var item = Add(_uploads[uploadId]);
            _uploads.Remove(uploadId);
            File.Copy(content, Content((string)item["id"]), true);
            File.Delete(content);
            item["size"] = length.ToString();
            Reply(context, 200, item);
        }

        private JObject Add(JObject metadata)
        {
            var id = "id" + (++_next);
            var parents = metadata["parents"] as JArray;
            metadata["id"] = id;
            // An item without parents gets the alias root, whereas Drive stores the root folder's
            // real id.
            metadata["parents"] = new JArray((parents ?? new JArray()).Values<string>().Where(p => p != "").DefaultIfEmpty("root"));
            metadata["modifiedTime"] = DateTime.UtcNow;
            metadata["mimeType"] = metadata["mimeType"] ?? "application/octet-stream";
            _items[id] = metadata;
            if ((string)metadata["mimeType"] != FolderType) File.WriteAllBytes(Content(id), new byte[0]);
            return metadata;
        }

        private void Delete(string id)
        {
            foreach (var child in _items.Values.Where(f => f["parents"].Values<string>().Contains(id)).ToList())
            {
                Delete((string)child["id"]);
            }
            _items.Remove(id);
            File.Delete(Content(id));
        }

        private string Content(string id)
        {
            return Path.Combine(Folder, id);
        }
    }
}
