/*
 * Exceptions raised by the PDF code. The base type carries an optional array of operations that
 * only code inside the assembly can set. The password subclass takes its message from a localized
 * string.
 */
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using System;

namespace GrapeCity.Documents.Pdf
{
    internal class PdfException : Exception
    {
        OperationBase[] _operations;

        public PdfException(string message) : base(message)
        {
        }

        public PdfException(string message, Exception exception) : base(message, exception)
        {
        }

        public OperationBase[] Operations
        {
            get => _operations;
            internal set => _operations = value;
        }
    }

    internal class PdfPasswordException : PdfException
    {
        public PdfPasswordException() : base(Strings.Parser_InvalidPassword)
        {
        }
    }
}
