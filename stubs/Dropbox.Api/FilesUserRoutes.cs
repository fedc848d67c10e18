// Stand-in for the Dropbox.Api package (not served here): the Files routes of API v2 that
// C1.Web.Api.Cloud calls, with their arguments and results in the API's JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Files
{
    public class FilesUserRoutes
    {
        private readonly string _api, _content;

        internal FilesUserRoutes(HttpClient http, string api, string content)
        {
            Http = http;
            _api = api;
            _content = content;
        }

        internal HttpClient Http { get; private set; }

        public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            var response = await SendAsync(_content + "files/download", new { path }, null).ConfigureAwait(false);
            var metadata = (FileMetadata)Metadata.Parse(JObject.Parse(response.Headers.GetValues("Dropbox-API-Result").First()));
            return new DownloadResponse(metadata, response);
        }

        public async Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, bool autorename = false, Stream body = null)
        {
            var arg = new { path, mode = (mode ?? WriteMode.Add.Instance).Tag, autorename };
            var response = await SendAsync(_content + "files/upload", arg, new StreamContent(body)).ConfigureAwait(false);
            return (FileMetadata)Metadata.Parse(JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false)));
        }

        public async Task<DeleteResult> DeleteV2Async(string path)
        {
            var json = await RpcAsync("files/delete_v2", new { path }).ConfigureAwait(false);
            return new DeleteResult { Metadata = Metadata.Parse((JObject)json["metadata"]) };
        }

        public async Task<ListFolderResult> ListFolderAsync(string path, bool recursive = false)
        {
            var json = await RpcAsync("files/list_folder", new { path, recursive }).ConfigureAwait(false);
            var result = new ListFolderResult();
            // Only the first page of entries is read. has_more and cursor are dropped, whereas
            // Dropbox.Api exposes them for ListFolderContinueAsync.
            result.Entries = json["entries"].Select(e => Metadata.Parse((JObject)e)).ToList();
            return result;
        }

        public IAsyncResult BeginCreateFolderBatch(IEnumerable<string> paths, AsyncCallback callback = null, object callbackState = null)
        {
            var task = RpcAsync("files/create_folder_batch", new { paths });
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        public CreateFolderBatchLaunch EndCreateFolderBatch(IAsyncResult asyncResult)
        {
            var json = ((Task<JObject>)asyncResult).GetAwaiter().GetResult();
            return new CreateFolderBatchLaunch { Tag = (string)json[".tag"] };
        }

        private async Task<JObject> RpcAsync(string route, object arg)
        {
            var content = new StringContent(JsonConvert.SerializeObject(arg), Encoding.UTF8, "application/json");
            var response = await SendAsync(_api + route, null, content).ConfigureAwait(false);
            return JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Content routes carry their argument in the Dropbox-API-Arg header; an error answer
        /// (409 with an error summary, or any other failure) throws.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(string url, object arg, HttpContent content)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            if (arg != null)
            {
                request.Headers.Add("Dropbox-API-Arg", JsonConvert.SerializeObject(arg));
                if (content == null)
                {
                    request.Content = new ByteArrayContent(new byte[0]);
                }
                request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            }
            var response = await Http.SendAsync(request).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                string summary = null;
                try { summary = (string)JObject.Parse(text)["error_summary"]; } catch (JsonException) { }
                // Every failure becomes a plain DropboxException, whereas Dropbox.Api throws a
                // typed ApiException for 409 errors and other exception types for other failures.
                throw new DropboxException(summary ?? (int)response.StatusCode + " " + text);
            }
            return response;
        }

        private sealed class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            private readonly HttpResponseMessage _response;

            public DownloadResponse(FileMetadata response, HttpResponseMessage message)
            {
                Response = response;
                _response = message;
            }

            public FileMetadata Response { get; private set; }

            public Task<Stream> GetContentAsStreamAsync()
            {
                return _response.Content.ReadAsStreamAsync();
            }

            public void Dispose()
            {
                _response.Dispose();
            }
        }
    }

    /// <summary>
    /// A downloaded file: its metadata and its content.
    /// </summary>
    public interface IDownloadResponse<TResponse> : IDisposable
    {
        TResponse Response { get; }

        Task<Stream> GetContentAsStreamAsync();
    }
}
