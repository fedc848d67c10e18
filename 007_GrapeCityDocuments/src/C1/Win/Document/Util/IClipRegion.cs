namespace C1.Win.Document.Util
{
	public interface IClipRegion : System.IDisposable
	{
	}
}
