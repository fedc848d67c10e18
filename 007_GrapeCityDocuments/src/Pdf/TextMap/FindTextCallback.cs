/*
 * Delegate passed to ITextMap.FindText, which hands it FoundPosition values.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal delegate void FindTextCallback(FoundPosition fp);
}
