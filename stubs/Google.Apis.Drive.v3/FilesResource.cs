// Stand-in for the Google.Apis.Drive.v3 package (not served here): the "files" resource with the
// get (and media download), list, create (metadata or resumable media upload) and delete calls.
using System.IO;
using Google.Apis.Download;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;

namespace Google.Apis.Drive.v3
{
    public class FilesResource
    {
        private readonly IClientService service;

        public FilesResource(IClientService service)
        {
            this.service = service;
        }

        public virtual GetRequest Get(string fileId)
        {
            return new GetRequest(service, fileId);
        }

        public virtual ListRequest List()
        {
            return new ListRequest(service);
        }

        public virtual CreateRequest Create(Data.File body)
        {
            return new CreateRequest(service, body);
        }

        public virtual CreateMediaUpload Create(Data.File body, Stream stream, string contentType)
        {
            return new CreateMediaUpload(service, body, stream, contentType);
        }

        public virtual DeleteRequest Delete(string fileId)
        {
            return new DeleteRequest(service, fileId);
        }

        /// <summary>
        /// A request of the Drive service; its parameters are registered by the subclasses.
        /// </summary>
        public abstract class DriveBaseServiceRequest<TResponse> : ClientServiceRequest<TResponse>
        {
            /// <summary>
            /// Unlike the Drive package's base request, this one registers none of the standard
            /// parameters (alt, fields, key, prettyPrint, quotaUser and the rest), so a request
            /// takes only the parameters its own class adds.
            /// </summary>
            protected DriveBaseServiceRequest(IClientService service) : base(service)
            {
            }

            protected void Add(string name, string type, bool isRequired = false)
            {
                RequestParameters.Add(name, new Discovery.Parameter { Name = name, IsRequired = isRequired, ParameterType = type });
            }
        }

        public class GetRequest : DriveBaseServiceRequest<Data.File>
        {
            public GetRequest(IClientService service, string fileId) : base(service)
            {
                FileId = fileId;
                MediaDownloader = new MediaDownloader(service);
                InitParameters();
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public virtual string FileId { get; private set; }

            public override string MethodName { get { return "get"; } }

            public override string HttpMethod { get { return "GET"; } }

            public override string RestPath { get { return "files/{fileId}"; } }

            protected override void InitParameters()
            {
                base.InitParameters();
                Add("fileId", "path", true);
            }

            public IMediaDownloader MediaDownloader { get; private set; }

            /// <summary>
            /// Downloads the file's content (alt=media) into the stream.
            /// </summary>
            public virtual IDownloadProgress Download(Stream stream)
            {
                return MediaDownloader.Download(GenerateRequestUri(), stream);
            }
        }

        /// <summary>
        /// Only q, spaces, pageToken and fields are offered here; the Drive package's ListRequest
        /// also has pageSize, orderBy, corpora and other parameters.
        /// </summary>
        public class ListRequest : DriveBaseServiceRequest<Data.FileList>
        {
            public ListRequest(IClientService service) : base(service)
            {
                InitParameters();
            }

            [RequestParameter("q", RequestParameterType.Query)]
            public virtual string Q { get; set; }

            [RequestParameter("spaces", RequestParameterType.Query)]
            public virtual string Spaces { get; set; }

            [RequestParameter("pageToken", RequestParameterType.Query)]
            public virtual string PageToken { get; set; }

            [RequestParameter("fields", RequestParameterType.Query)]
            public virtual string Fields { get; set; }

            public override string MethodName { get { return "list"; } }

            public override string HttpMethod { get { return "GET"; } }

            public override string RestPath { get { return "files"; } }

            protected override void InitParameters()
            {
                base.InitParameters();
                Add("q", "query");
                Add("spaces", "query");
                Add("pageToken", "query");
                Add("fields", "query");
            }
        }

        /// <summary>
        /// This request takes no query parameters, unlike the Drive package's CreateRequest, which
        /// has supportsAllDrives, keepRevisionForever and others.
        /// </summary>
        public class CreateRequest : DriveBaseServiceRequest<Data.File>
        {
            public CreateRequest(IClientService service, Data.File body) : base(service)
            {
                Body = body;
                InitParameters();
            }

            Data.File Body { get; set; }

            protected override object GetBody() { return Body; }

            public override string MethodName { get { return "create"; } }

            public override string HttpMethod { get { return "POST"; } }

            public override string RestPath { get { return "files"; } }
        }

        public class DeleteRequest : DriveBaseServiceRequest<string>
        {
            public DeleteRequest(IClientService service, string fileId) : base(service)
            {
                FileId = fileId;
                InitParameters();
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public virtual string FileId { get; private set; }

            public override string MethodName { get { return "delete"; } }

            public override string HttpMethod { get { return "DELETE"; } }

            public override string RestPath { get { return "files/{fileId}"; } }

            protected override void InitParameters()
            {
                base.InitParameters();
                Add("fileId", "path", true);
            }
        }

        /// <summary>
        /// Creates a file with its content by a resumable upload to /upload/drive/v3/files.
        /// </summary>
        public class CreateMediaUpload : ResumableUpload<Data.File, Data.File>
        {
            public CreateMediaUpload(IClientService service, Data.File body, Stream stream, string contentType)
                : base(service, string.Format("/{0}/{1}{2}", "upload", service.BasePath, "files"), "POST", stream, contentType)
            {
                Body = body;
            }
        }
    }
}
