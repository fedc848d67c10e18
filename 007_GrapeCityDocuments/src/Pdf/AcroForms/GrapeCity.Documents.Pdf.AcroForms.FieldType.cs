/*
 * Four form field kinds whose names match the PDF field type keys Btn, Tx, Ch and Sig.
 */
namespace GrapeCity.Documents.Pdf.AcroForms
{
  internal enum FieldType
  {
    Btn,
    Tx,
    Ch,
    Sig,
  }
}
