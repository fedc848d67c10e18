namespace C1.Win.Document.Util
{
	public partial class C1TextLayout
	{
	}
}
