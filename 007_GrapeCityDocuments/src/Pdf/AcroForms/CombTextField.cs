using System;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.AcroForms
{
    // A comb field is a text field in which each character appears in its own equally spaced cell.
    // The number of cells is determined by the value of the MaxLen entry in the field dictionary.
    internal class CombTextField : TextField
    {
        public CombTextField()
        {
            Flags = FieldFlags.Comb;
            // Comb layout depends on MaxLen, so a non-zero cell count is given up front.
            MaxLen = 10; // We use default MaxLen equaled 10.
        }
    }
}
