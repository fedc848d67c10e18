// Stand-in for the Google.Apis.Drive.v3 package (not served here): DriveService and the Files calls
// that C1.Web.Api.Cloud makes, built on the served Google.Apis client library, so requests, media
// download, resumable upload and the credential's authorization go through it. The service is
// https://www.googleapis.com/drive/v3/ unless the GOOGLE_DRIVE_URL environment variable points it
// elsewhere, such as a loopback server.
using System;
using System.Collections.Generic;
using Google.Apis.Services;

namespace Google.Apis.Drive.v3
{
    /// <summary>
    /// The Drive API v3 service.
    /// </summary>
    public class DriveService : BaseClientService
    {
        public DriveService(Initializer initializer) : base(initializer)
        {
            Files = new FilesResource(this);
        }

        public override IList<string> Features
        {
            get { return new string[0]; }
        }

        public override string Name
        {
            get { return "drive"; }
        }

        public override string BaseUri
        {
            get { return BaseUriOverride ?? Environment.GetEnvironmentVariable("GOOGLE_DRIVE_URL") ?? "https://www.googleapis.com/drive/v3/"; }
        }

        public override string BasePath
        {
            get { return "drive/v3/"; }
        }

        public override string BatchUri
        {
            get { return BaseUri + "batch"; }
        }

        public override string BatchPath
        {
            get { return "batch"; }
        }

        public virtual FilesResource Files { get; private set; }
    }
}
