using System.IO;

namespace C1.Web.Api.Storage
{
    /// <summary>
    /// A file kept by a storage provider.
    /// </summary>
    public interface IFileStorage
    {
        /// <summary>
        /// Gets whether the file exists.
        /// </summary>
        bool Exists { get; }

        /// <summary>
        /// Gets whether the file is read-only.
        /// </summary>
        bool ReadOnly { get; }

        /// <summary>
        /// Reads the file.
        /// </summary>
        Stream Read();

        /// <summary>
        /// Writes the stream into the file.
        /// </summary>
        void Write(Stream stream);

        /// <summary>
        /// Deletes the file.
        /// </summary>
        void Delete();
    }
}
