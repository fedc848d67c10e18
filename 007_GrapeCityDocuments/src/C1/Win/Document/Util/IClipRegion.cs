namespace C1.Win.Document.Util
{
	/// <summary>
	/// A clip area made by <see cref="C1Graphics"/>; disposing it releases the area.
	/// </summary>
	internal interface IClipRegion : System.IDisposable
	{
	}
}
