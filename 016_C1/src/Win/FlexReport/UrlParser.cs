/*
 * Resolves a location that may be relative to an absolute URI, fetches it with WebRequest, and
 * keeps the response and its stream open for reading through Stream until Dispose releases both.
 * Instances come only from Open, since the constructor is private, and Open returns null instead
 * of throwing when anything fails.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace C1.Win.FlexReport
{

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class UrlParser : ResourceNameParser
    {
        private string _location;
        private Uri _uri;
        private WebResponse _response;
        private Stream _stream;

        UrlParser() { }

        public override void Dispose()
        {
            // Each field is set to null after disposal, so calling Dispose again skips the already
            // released response and stream.
            base.Dispose();
            if (_response != null)
            {
                _response.Dispose();
                _response = null;
            }
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public override Stream Stream
        {
            get { return _stream; }
        }

        public string Location
        {
            get { return _location; }
        }

        public Uri Uri
        {
            get { return _uri; }
        }

        public static UrlParser Open(string location, string basePath)
        {
            Uri uri;
            // A location that cannot be parsed as any URI gives null before any request is made.
            if (!Uri.TryCreate(location, UriKind.RelativeOrAbsolute, out uri)) return null;
            WebResponse response = null;
            try
            {
                if (!uri.IsAbsoluteUri)
                {
                    Uri baseUri;
                    bool hasBase;
                    // The base is taken from the first non-empty of basePath,
                    // C1FlexReport.DefaultBasePath and the current directory. If that base does
                    // not parse, there is no fallback to the next one, and the uri stays relative.
                    if (!string.IsNullOrEmpty(basePath))
                        hasBase = Uri.TryCreate(basePath, UriKind.Absolute, out baseUri);
                    else if (!string.IsNullOrEmpty(C1FlexReport.DefaultBasePath))
                        hasBase = Uri.TryCreate(C1FlexReport.DefaultBasePath, UriKind.Absolute, out baseUri);
                    else
                        hasBase = Uri.TryCreate(Environment.CurrentDirectory, UriKind.Absolute, out baseUri);
                    Uri baseUrl;
                    if (hasBase && Uri.TryCreate(baseUri, uri, out baseUrl))
                    {
                        if (baseUri.IsFile)
                        {
                            // Against a file base, a location with invalid path characters is
                            // rejected.
                            if (string.IsNullOrEmpty(location) || location.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return null;
                        }
                        uri = baseUrl;
                    }
                }
                var request = WebRequest.Create(uri);
                response = request.GetResponse();
                var stream = response.GetResponseStream();
                // The new instance takes ownership of the response and stream, and its Dispose
                // releases them.
                return new UrlParser { _location = location, _uri = uri, _response = response, _stream = stream };
            }
            catch
            {
                // The response is set only once GetResponse has succeeded, so a failure before
                // that point has nothing to release.
                if (response != null) response.Dispose();
                return null;
            }
        }
    }

}
