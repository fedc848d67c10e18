/*
 * Justification for variable text: left, centered or right, valued 0 to 2.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum VariableTextJustification
  {
    LeftJustified,
    Centered,
    RightJustified
  }
}
