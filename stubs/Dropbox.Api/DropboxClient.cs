// Stand-in for the Dropbox.Api package (not served here): DropboxClient with the Files calls that
// C1.Web.Api.Cloud makes, sent as Dropbox API v2 requests over HTTP. The endpoint is
// https://api.dropboxapi.com/2/ (content calls on content.dropboxapi.com) unless the DROPBOX_API_URL
// environment variable points it elsewhere, such as a loopback server.
using System;
using System.Net.Http;

namespace Dropbox.Api
{
    /// <summary>
    /// A client of one Dropbox account. Disposing it disposes its HTTP client.
    /// </summary>
    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + oauth2AccessToken);
            http.DefaultRequestHeaders.Add("User-Agent", config.UserAgent);
            var url = Environment.GetEnvironmentVariable("DROPBOX_API_URL");
            Files = new Files.FilesUserRoutes(http, url ?? "https://api.dropboxapi.com/2/", url ?? "https://content.dropboxapi.com/2/");
        }

        public Files.FilesUserRoutes Files { get; private set; }

        public void Dispose()
        {
            Files.Http.Dispose();
        }
    }

    /// <summary>
    /// The client's settings.
    /// </summary>
    public class DropboxClientConfig
    {
        public DropboxClientConfig(string userAgent, int maxRetriesOnError)
        {
            UserAgent = userAgent;
            MaxRetriesOnError = maxRetriesOnError;
        }

        public string UserAgent { get; private set; }

        public int MaxRetriesOnError { get; private set; }
    }

    /// <summary>
    /// An error the Dropbox API answered with; the message is its error summary.
    /// </summary>
    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message)
        {
        }
    }
}
