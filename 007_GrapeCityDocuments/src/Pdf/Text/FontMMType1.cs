/*
 * Declares a font class whose subtype is MMType1 and which otherwise behaves as FontType1.
 */
namespace GrapeCity.Documents.Pdf.Text
{
    internal class FontMMType1 : FontType1
    {
        internal override string Subtype => "MMType1";
    }
}
