// Stand-in for the Dropbox API v2 server: the files routes that the Dropbox.Api stand-in sends
// (download, upload, delete_v2, list_folder, create_folder_batch), files kept in a folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServers
{
    public class DropboxServer : LoopbackServer
    {
        public DropboxServer(string folder) : base(folder)
        {
        }

        public override string Url
        {
            get { return "http://127.0.0.1:" + Port + "/2/"; }
        }

        protected override void Handle(HttpListenerContext context, string path)
        {
            var header = context.Request.Headers["Dropbox-API-Arg"];
            var arg = header != null ? JObject.Parse(header) : Json<JObject>(context);
            try
            {
                switch (path)
                {
                    case "/2/files/download":
                        var file = new FileInfo(Local((string)arg["path"]));
                        var bytes = File.ReadAllBytes(file.FullName);
                        context.Response.Headers["Dropbox-API-Result"] = JsonConvert.SerializeObject(Entry(file));
                        Reply(context, 200, bytes, "application/octet-stream");
                        break;
                    case "/2/files/upload":
                        var target = Local((string)arg["path"]);
                        if (File.Exists(target) && (string)arg["mode"] != "overwrite") throw new IOException("path/conflict/file/");
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.WriteAllBytes(target, Body(context));
                        Reply(context, 200, Entry(new FileInfo(target)));
                        break;
                    case "/2/files/delete_v2":
                        var local = Local((string)arg["path"]);
                        var entry = Directory.Exists(local) ? Entry(new DirectoryInfo(local)) : Entry(new FileInfo(local));
                        DeleteItem(local);
                        Reply(context, 200, new { metadata = entry });
                        break;
                    case "/2/files/list_folder":
                        // All entries come in one reply, unlike Dropbox, which may page a listing
                        // through list_folder/continue.
                        var entries = new DirectoryInfo(Local((string)arg["path"])).GetFileSystemInfos().OrderBy(i => i.Name).Select(Entry);
                        Reply(context, 200, new { entries, cursor = "", has_more = false });
                        break;
                    case "/2/files/create_folder_batch":
                        var folders = arg["paths"].Select(p => Entry(Directory.CreateDirectory(Local((string)p)))).ToList();
                        Reply(context, 200, new JObject { [".tag"] = "complete", ["entries"] = JArray.FromObject(folders) });
                        break;
                    default:
                        Reply(context, 400, new { error_summary = "unknown route " + path });
                        break;
                }
            }
            catch (IOException e)
            {
                var notFound = e is FileNotFoundException || e is DirectoryNotFoundException;
                Reply(context, 409, new { error_summary = notFound ? "path/not_found/" : e.Message });
            }
        }

        /// <summary>
        /// Entries lack the id and path fields that Dropbox metadata carries.
        /// </summary>
        private static JObject Entry(FileSystemInfo info)
        {
            if (!info.Exists) throw new FileNotFoundException(info.FullName);
            var file = info as FileInfo;
            var entry = new JObject { [".tag"] = file == null ? "folder" : "file", ["name"] = info.Name };
            if (file != null)
            {
                entry["size"] = file.Length;
                entry["server_modified"] = file.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ");
            }
            return entry;
        }
    }
}
