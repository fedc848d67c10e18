namespace C1.Win.Document.Util
{
	public partial struct C1TextFormat2
	{
	}
}
