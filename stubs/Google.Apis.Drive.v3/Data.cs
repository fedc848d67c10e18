// Stand-in for the Google.Apis.Drive.v3 package (not served here): the File and FileList data
// that C1.Web.Api.Cloud reads and sends, in the API's JSON names.
using System;
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Drive.v3.Data
{
    /// <summary>
    /// Only these fields of a Drive file are kept, whereas the real class has many more.
    /// </summary>
    public class File : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("name")]
        public virtual string Name { get; set; }

        [JsonProperty("description")]
        public virtual string Description { get; set; }

        [JsonProperty("mimeType")]
        public virtual string MimeType { get; set; }

        [JsonProperty("parents")]
        public virtual IList<string> Parents { get; set; }

        [JsonProperty("size")]
        public virtual long? Size { get; set; }

        [JsonProperty("modifiedTime")]
        public virtual DateTime? ModifiedTime { get; set; }

        public virtual string ETag { get; set; }
    }

    public class FileList : IDirectResponseSchema
    {
        [JsonProperty("files")]
        public virtual IList<File> Files { get; set; }

        [JsonProperty("nextPageToken")]
        public virtual string NextPageToken { get; set; }

        public virtual string ETag { get; set; }
    }
}
