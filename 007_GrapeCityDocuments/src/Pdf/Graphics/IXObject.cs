namespace GrapeCity.Documents.Pdf.Graphics
{
	/// <summary>
	/// A marker interface. It adds no members to IPdfIndirectSerializableObject.
	/// </summary>
	internal interface IXObject : GrapeCity.Documents.Pdf.Writer.IPdfIndirectSerializableObject
	{
	}
}
