/*
 * Helpers for the cloud storages: splitting a "container/file?targetpath=..." name into parts,
 * flooring byte counts to kilobytes, and looking up a MIME type through System.Web's MimeMapping.
 */
using System;
using System.Linq;
using System.Web;

namespace C1.Web.Api.Storage.CloudStorage {
    /// <summary>
    /// Miscellaneous utility functions
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// seprate name and container name and filetarget if needs
        /// </summary>
        public static void SeparateName(string name, out string fileName, out string containerName, out string target)
        {
            if (name.Contains("?"))
            {
                var args_name = name.Split('?').ToArray();
                // Only the segment after the last '?' becomes the target, with "targetpath="
                // removed and one leading '/' dropped; the name keeps its first segment.
                target = args_name.LastOrDefault().Replace("targetpath=", "");
                if(target.Trim().FirstOrDefault() == '/')
                {
                    target = target.Substring(1);
                }
                name = args_name.FirstOrDefault();
            }
            else
            {
                target = "";
            }

            var temp = name.Split('/').ToArray();
            // "docs/sub/a.txt" gives container "docs" and file "sub/a.txt"; a name with no '/'
            // gives an empty file name.
            containerName = temp.FirstOrDefault();
            fileName = String.Join("/", temp.Skip(1).ToArray());
        }

        /// <summary>
        /// byte to KB
        /// </summary>
        public static double ByteToKB(long _byte)
        {
            if (_byte == 0) return 0;

            // Floors to whole kilobytes, so 1500 bytes gives 1 and 1023 gives 0.
            return Math.Floor((double)_byte / 1024);
        }

        /// <summary>
        /// get MIME
        /// </summary>
        public static string GetMimeMapping(string fileName)
        {
            return MimeMapping.GetMimeMapping(fileName);
        }
    }
}
