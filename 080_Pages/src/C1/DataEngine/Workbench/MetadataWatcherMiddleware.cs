using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace C1.DataEngine.Workbench
{
    /// <summary>
    /// Watches the metadata file of the open workspace folder: when it was written since the last
    /// request, the workspace reads it again before the request goes on.
    /// </summary>
    public class MetadataWatcherMiddleware
    {
        private readonly RequestDelegate _next;
        private static DateTime _seen;
        private static string _path;

        public MetadataWatcherMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        /// <summary>
        /// The folder watched.
        /// </summary>
        public static string Path
        {
            get => _path;
            set
            {
                _path = value;
                _seen = File.GetLastWriteTimeUtc(System.IO.Path.Combine(value, "metadata.xml"));
            }
        }

        public async Task InvokeAsync(HttpContext context)
        {
            if (_path != null && _path == Program.Workspace.Path)
            {
                var written = File.GetLastWriteTimeUtc(System.IO.Path.Combine(_path, "metadata.xml"));
                if (written != _seen)
                {
                    _seen = written;
                    Program.Workspace.Dispose();
                    Program.Workspace.Init(_path);
                }
            }
            await _next(context);
        }
    }
}
