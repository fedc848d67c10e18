namespace GrapeCity.Documents.Drawing
{
	/// <summary>
	/// A segment of a figure that PathEx buffers until the figure ends.
	/// </summary>
	internal interface IPathSegment
	{
	}
}
