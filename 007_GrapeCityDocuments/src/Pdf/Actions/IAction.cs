namespace GrapeCity.Documents.Pdf.Actions
{
	/// <summary>
	/// What a link, an outline item or the document's OpenAction does: an action or a destination.
	/// </summary>
	internal interface IAction
	{
	}
}
