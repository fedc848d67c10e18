using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Recognition
{
	/// <summary>
	/// Gives access to the ITextLayer held by the owner of text tokens.
	/// </summary>
	internal interface ITextTokenOwner
	{
		ITextLayer TextLayer { get; }
	}
}
