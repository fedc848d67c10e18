using System.Collections.Generic;

namespace C1.Web.Api.Storage.Legacy
{
    /// <summary>
    /// A file or folder of a cloud storage: besides the file operations, it lists a folder, moves a
    /// file to its target and creates a folder.
    /// </summary>
    public interface ICloudStorage : IFileStorage
    {
        /// <summary>
        /// Lists the items of the folder.
        /// </summary>
        List<ListResult> List();

        /// <summary>
        /// Moves the file to its target.
        /// </summary>
        void MoveFile();

        /// <summary>
        /// Creates the folder.
        /// </summary>
        void CreateFolder();
    }
}
