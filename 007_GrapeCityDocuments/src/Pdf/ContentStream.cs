/*
 * Base for PDF objects backed by a stream. Read keeps the stream provider and saves every
 * dictionary entry outside the known set. The content can then be read through GetStream or copied
 * into another stream.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal abstract class ContentStream : PdfIndirectSerializableObject
    {
        private protected IPdfStreamProvider m_StreamObject;
        private protected PdfDict m_UnknownProps;

        internal virtual void Read(PdfStreamObject pso)
        {
            m_StreamObject = pso;
            // Subclasses override GetKnownProps to add their own keys. Entries outside that set
            // are kept in m_UnknownProps.
            pso.Value.CopyToExcluding(ref m_UnknownProps, GetKnownProps());
        }
        private protected virtual HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>()
        {
            "Length",
            "Filter",
            "DecodeParms",
        };

        internal void CopyContentToStream(Stream dst)
        {
            if (m_StreamObject != null)
            {
                // The provider's stream is disposed after the copy. Nothing is written when no
                // stream object was read.
                using (var objStream = m_StreamObject.GetPdfStream())
                {
                    GrapeCity.Documents.Common.Util.CopyStream(objStream.Stream, dst, false);
                }
            }
        }
        internal IPdfStreamProvider StreamObject
        {
            get { return m_StreamObject; }
        }

        /// <summary>
        /// Returns null until Read has supplied a stream object.
        /// </summary>
        public virtual Stream GetStream()
        {
            if (m_StreamObject != null)
            {
                return m_StreamObject.GetStream();
            }
            return null;
        }
    }
}
