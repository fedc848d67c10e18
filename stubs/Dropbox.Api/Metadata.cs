// Stand-in for the Dropbox.Api package (not served here): the Files data types that
// C1.Web.Api.Cloud reads, parsed from the API's JSON.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Files
{
    /// <summary>
    /// A file or folder entry.
    /// </summary>
    public class Metadata
    {
        public string Name { get; set; }

        public bool IsFolder { get { return this is FolderMetadata; } }

        public FileMetadata AsFile { get { return (FileMetadata)this; } }

        internal static Metadata Parse(JObject json)
        {
            Metadata metadata = (string)json[".tag"] == "folder" ? (Metadata)new FolderMetadata() : new FileMetadata
            {
                Size = (ulong)json["size"],
                ServerModified = ((DateTime)json["server_modified"]).ToUniversalTime()
            };
            metadata.Name = (string)json["name"];
            return metadata;
        }
    }

    public class FileMetadata : Metadata
    {
        public ulong Size { get; set; }

        public DateTime ServerModified { get; set; }
    }

    public class FolderMetadata : Metadata
    {
    }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; set; }
    }

    public class DeleteResult
    {
        public Metadata Metadata { get; set; }
    }

    public class CreateFolderBatchLaunch
    {
        public string Tag { get; set; }
    }

    /// <summary>
    /// What an upload does when a file is already at the path.
    /// </summary>
    public class WriteMode
    {
        private WriteMode(string tag)
        {
            Tag = tag;
        }

        internal string Tag { get; private set; }

        public sealed class Add
        {
            public static readonly WriteMode Instance = new WriteMode("add");
        }

        public sealed class Overwrite
        {
            public static readonly WriteMode Instance = new WriteMode("overwrite");
        }
    }
}

namespace Dropbox.Api.FileProperties
{
    /// <summary>
    /// A group of custom properties of a file.
    /// </summary>
    public class PropertyGroup
    {
    }
}
