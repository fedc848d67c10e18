using System;

namespace GrapeCity.Documents.Pdf.Parser
{
    /// <summary>
    /// Represents the exception that is thrown when an error occurs during PDF document parsing.
    /// </summary>
    internal class PdfParserException : PdfException
    {
        /// <summary>
        /// Byte offset in the source PDF stream where the failure was found, kept so callers can
        /// locate the damaged data.
        /// </summary>
        private long _streamPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfParserException" /> class with a specified error message
        /// and a reference to the place where the error in the PDF document occured.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="streamPosition">The position in the corrupted PDF stream</param>
        public PdfParserException(string message, long streamPosition) 
            : this(message, null, streamPosition)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfParserException" /> class with a specified error message,
        /// a reference to the place where the error in the PDF document occured, and a reference to
        /// the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.
        /// If the <paramref name="innerException" /> parameter is not null, the current exception is raised in
        /// a catch block that handles the inner exception.</param>
        /// <param name="streamPosition">The position in the corrupted PDF stream</param>
        public PdfParserException(string message, Exception innerException, long streamPosition)
            : base(message, innerException)
        {
            // The position is stored as given, with no range check, so a caller may pass any
            // value, including a negative one as a marker.
            _streamPosition = streamPosition;
        }
        /// <summary>
        /// Read-only: the position is fixed when the exception is constructed and can only be read
        /// afterward, never changed.
        /// </summary>
        public long StreamPosition
        {
            get
            {
                return _streamPosition;
            }
        }
    }
}
