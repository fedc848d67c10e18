// Stand-in for the OneDrive server: the item addressing by path that OneDriveStorage uses
// (root:/path:/content, root:/path:/children, root:/path), files kept in a folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServers
{
    public class OneDriveServer : LoopbackServer
    {
        private const string Root = "/v1.0/drive/root:/";

        public OneDriveServer(string folder) : base(folder)
        {
        }

        public override string Url
        {
            get { return "http://127.0.0.1:" + Port + Root; }
        }

        protected override void Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Root)) throw new FileNotFoundException(path);
            path = path.Substring(Root.Length);
            var method = context.Request.HttpMethod;
            if (path.EndsWith(":/content"))
            {
                var local = Local(path.Substring(0, path.Length - ":/content".Length));
                if (method == "GET")
                {
                    Reply(context, 200, File.ReadAllBytes(local), "application/octet-stream");
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.WriteAllBytes(local, Body(context));
                Reply(context, 201, Item(new FileInfo(local)));
            }
            else if (path.EndsWith(":/children"))
            {
                var local = Local(path.Substring(0, path.Length - ":/children".Length));
                if (method == "POST")
                {
                    var folder = Directory.CreateDirectory(Path.Combine(local, (string)Json<JObject>(context)["name"]));
                    Reply(context, 201, Item(folder));
                    return;
                }
                // All children come back in one answer, sorted by name, whereas Microsoft Graph
                // may split them into pages linked by @odata.nextLink.
                var items = new DirectoryInfo(local).GetFileSystemInfos().OrderBy(i => i.Name).Select(Item);
                Reply(context, 200, new { value = items });
            }
            else if (method == "DELETE")
            {
                DeleteItem(Local(path));
                Reply(context, 204, new byte[0], "text/plain");
            }
            else throw new FileNotFoundException(path);
        }

        /// <summary>
        /// Items carry no id and no file facet, and files get a null folder, unlike Microsoft Graph
        /// items.
        /// </summary>
        private static object Item(FileSystemInfo info)
        {
            var file = info as FileInfo;
            return new
            {
                name = info.Name,
                size = file == null ? 0 : file.Length,
                lastModifiedDateTime = info.LastWriteTimeUtc,
                folder = file == null ? new { childCount = ((DirectoryInfo)info).GetFileSystemInfos().Length } : null
            };
        }
    }
}
