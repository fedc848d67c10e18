/*
 * Base for the CIE-based color spaces. Subclasses report a family name, which the debugger shows,
 * and override Read to parse their definition. TryAsDict lets them accept that definition either
 * inline or through an indirect reference. Colors of these spaces derive from the nested
 * ColorBase, which keeps the owning space and writes itself with it.
 */
using System.Diagnostics;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    [DebuggerDisplay("{FamilyName}")]
    internal abstract class CIEColorSpace : ColorSpace
    {
        private PdfObjID _oldObjID;

        public abstract string FamilyName { get; }

        internal override PdfObjID OldObjID { get => _oldObjID; set => _oldObjID = value; }

        /// <summary>
        /// Succeeds for a direct dictionary holder, or for a reference that resolves to a
        /// dictionary. Anything else, including null, returns false.
        /// </summary>
        private protected bool TryAsDict(object v, out IPdfDictHolder pdh)
        {
            pdh = v as IPdfDictHolder;
            if (pdh != null)
                return true;

            var r = v as PdfRef;
            if (r == null)
                return false;
            return r.TryGetReferencedDict(out pdh);
        }

        /// <summary>
        /// The base accepts any value without reading it.
        /// </summary>
        internal virtual bool Read(object value) { return true; }

        public abstract class ColorBase : ColorSpace.ColorBase
        {
            protected CIEColorSpace m_ColorSpace;

            public ColorBase(CIEColorSpace colorSpace)
            {
                m_ColorSpace = colorSpace;
            }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                WriteWithColorSpace(w, rd, stroke, m_ColorSpace);
            }

            public override ColorSpace ColorSpace
            {
                get { return m_ColorSpace; }
            }
        }
    }
}
