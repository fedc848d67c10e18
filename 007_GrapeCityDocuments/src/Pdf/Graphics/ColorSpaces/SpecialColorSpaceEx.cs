/*
 * Gives special colour spaces a stored OldObjID, kept in a private field that the property reads
 * and writes directly.
 */
using GrapeCity.Documents.Pdf.Parser;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal abstract class SpecialColorSpaceEx : SpecialColorSpace
    {
        private PdfObjID _oldObjID;

        internal override PdfObjID OldObjID { get => _oldObjID; set => _oldObjID = value;}
    }
}
