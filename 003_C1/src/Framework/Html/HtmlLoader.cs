using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Net;
using System.Web;

namespace C1.Framework.Html
{
    /// <summary>
    /// Provides methods for loading content (files and URL).
    /// </summary>
    internal class HtmlLoader
    {
        // data cache
        static Hashtable _urlCache = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        
        /// <summary>
        /// Gets the text associated with the given URL.
        /// </summary>
        /// <param name="url">URL of object being loaded.</param>
        /// <param name="connected">Whether the current host is connected to the server.</param>
        /// <remarks>The url can either be a file path or a URL beginning with 'http://'.</remarks>
        public static string GetText(string url, bool connected)
        {
            return GetTextInternal(url, connected);
        }

        /// <summary>
        /// Gets the text associated with the given URL.
        /// </summary>
        /// <param name="baseUrl">The URL of the containing document.</param>
        /// <param name="relUrl">Relative URL of the object within the given document.</param>
        /// <param name="connected">Whether the current host is connected to the server.</param>
        /// <returns>The loaded text.</returns>
        public static string GetText(string baseUrl, string relUrl, bool connected)
        {
            return GetTextInternal(BuildUrl(baseUrl, relUrl), connected);
        }

        /// <summary>
        /// Gets the Image image associated with the given URL.
        /// </summary>
        /// <param name="url">URL of object being loaded.</param>
        /// <param name="connected">Whether the current host is connected to the server.</param>
        /// <remarks>The url can either be a file path or a URL beginning with 'http://'.</remarks>
        public static Image GetImage(string url, bool connected)
        {
            return GetImageInternal(url, connected);
        }

        /// <summary>
        /// Gets the image associated with the given URL.
        /// </summary>
        /// <param name="baseUrl">The URL of the containing document.</param>
        /// <param name="relUrl">URL of image being loaded (relative to the containing document).</param>
        /// <param name="connected">Whether the current host is connected to the server.</param>
        /// <returns>A Bitmap object containing the image.</returns>
        public static Image GetImage(string baseUrl, string relUrl, bool connected)
        {
            return GetImageInternal(BuildUrl(baseUrl, relUrl), connected);
        }
        
        /// <summary>
        /// Gets whether an object is already in the cache and available for quick loading syncronously.
        /// </summary>
        /// <param name="baseUrl">The URL of the containing document.</param>
        /// <param name="relUrl">URL of image being loaded (relative to the containing document).</param>
        public static bool QuickLoad(string baseUrl, string relUrl)
        {
            string url = BuildUrl(baseUrl, relUrl);
            if (url.StartsWith("http://") && _urlCache[url] == null)
                return false;
            return true;
        }

        /// <summary>
        /// Clears the loaded content.
        /// </summary>
        public static void ClearCache()
        {
            // Text and images share this table, so both are dropped; the images are not disposed
            // here.
            _urlCache.Clear();
        }

        #region ** private

        static public string GetTextInternal(string url, bool connected)
        {
            // see if we've already loaded this data
            string data = _urlCache[url] as string;
            if (data != null)
                return data;

            // build lowercase version of URL
            string lowerUrl = url.ToLower();

            // is this a resource?
            if (lowerUrl.StartsWith("res://"))
            {
                using (Stream stm = ResourceLoader.GetStream(url.Substring(6)))
                using (StreamReader reader = new StreamReader(stm, Encoding.Default))
                    return reader.ReadToEnd();
            }

            // fix URLs missing 'http://'
            if (lowerUrl.StartsWith("www."))
            {
                url = "http://" + url;
                // Both strings get the prefix so the later lowercase checks keep matching url.
                lowerUrl = "http://" + lowerUrl;
            }

            // check whether we're allowed to use the internet
            if (connected && lowerUrl.StartsWith("http://"))
            {
                using (var response = WebRequest.Create(url).GetResponse())
                using (var stm = response.GetResponseStream())
                using (var reader = new StreamReader(stm, Encoding.Default))
                {
                    data = reader.ReadToEnd();
                    // Only HTTP responses are cached; resource and file text is read again on
                    // every call.
                    _urlCache[url] = data;
                    return data;
                }
            }

            // if it's a local URL, check whether file exists
            if (File.Exists(url))
            {
                using (var reader = new StreamReader(url, Encoding.Default))
                    return reader.ReadToEnd();
            }

            // no data, no access to Internet...
            return null;
        }

        static Image GetImageInternal(string url, bool connected)
        {
            // see if we've already loaded this image
            Image image = _urlCache[url] as Image;
            if (image != null)
                return image;

            // see if this is an encoded image
            if (url.StartsWith("data:image/"))
            {
                var sansEncodingUrl = url.IndexOf(";base64,");
                // "data:image/" is 11 characters, so this accepts a subtype of 1 to 5 characters;
                // "data:image/png;base64," puts the marker at 14, and a longer subtype such as
                // svg+xml falls through to the other checks.
                if (sansEncodingUrl > 11 && sansEncodingUrl < 17)
                {
                    // Adding 8 skips the ";base64," marker itself, leaving only the encoded
                    // payload.
                    var bytes = Convert.FromBase64String(url.Substring(sansEncodingUrl + 8));
                    // The image reads from its stream as long as it lives, so the stream stays open.
                    return Image.FromStream(new MemoryStream(bytes));
                }
            }

            // if it's a resource, try to get image
            if (url.StartsWith("res://"))
                return ResourceLoader.GetImage(url.Substring(6));

            // check whether we're allowed to use the internet
            if (connected && url.StartsWith("http://"))
            {
                using (var response = WebRequest.Create(url).GetResponse())
                using (var stm = response.GetResponseStream())
                {
                    // The response stream is closed when this block ends, so the bytes are copied
                    // into memory first; that stream is left open because the image keeps reading
                    // from it.
                    var data = new MemoryStream();
                    stm.CopyTo(data);
                    image = Image.FromStream(data);
                    _urlCache[url] = image;
                    return image;
                }
            }

            // if it's a local URL load the image
            if (File.Exists(url))
            {
                image = Image.FromFile(url);
                // The copy holds its pixels in memory, so the loaded image can be disposed and the
                // file is no longer held open.
                Bitmap bmp = new Bitmap(image); // fix for bug in Image.FromStream leaking file handle
                image.Dispose();
                // Every later call for this url returns this same instance, so callers share it.
                _urlCache[url] = bmp;
                return bmp;
            }

            // give up!
            return null;
        }

        /// <summary>
        /// src must not be null; url may be null and is then treated as empty.
        /// </summary>
        static string BuildUrl(string url, string src)
        {
            // empty URL, treat as relative
            if (url == null)
                url = string.Empty;

            // fix URLs missing 'http://'
            if (url.StartsWith("www."))
                url = "http://" + url;
            if (src.StartsWith("www."))
                src = "http://" + src;

            // encoded data images: pass along without touching
            if (src.StartsWith("data:image/"))
                return src;

            // resources: pass along without touching
            if (src.StartsWith("res://"))
                return src;

            // pass along temporary files without touching
            if (src.StartsWith("http://"))
                return src;

            // build URL from base and relative URLs
            if (url.StartsWith("http://"))
            {
                // find host root for host-relative paths, else the document directory
                int index = src.StartsWith("/") ? url.IndexOf('/', 8) : url.LastIndexOf('/');
                if (index > 7)
                {
                    url = url.Substring(0, index);
                }

                // host-relative
                if (!src.StartsWith("/"))
                    src = '/' + src;
                return url + src;
            }

            // if this is a file, fix '/' into '\'
            // then concatenate URL and source files to produce one src
            if (src.StartsWith("file:///"))
            {
                src = src.Substring(8);
                src = HttpUtility.UrlDecode(src);
                // A drive letter such as "C:" marks an absolute path, returned without the slash
                // replacement below.
                if (src.Length > 2 && src[1] == ':')
                    return src;
            }
            if (url.Length > 0)
            {
                // The base is a document path, so the relative src resolves against its folder:
                // "C:\docs\a.htm" with "img/b.png" gives "C:\docs\img\b.png".
                src = System.IO.Path.Combine(Path.GetDirectoryName(url), src);
            }
            src = src.Replace('/', '\\');
            return HttpUtility.UrlDecode(src);
        }

        #endregion
    }
}
