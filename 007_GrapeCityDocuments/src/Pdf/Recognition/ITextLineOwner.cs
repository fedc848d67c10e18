using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Recognition
{
	/// <summary>
	/// Gives access to the ITextLayer held by the owner of text lines.
	/// </summary>
	internal interface ITextLineOwner
	{
		ITextLayer TextLayer { get; }
	}
}
