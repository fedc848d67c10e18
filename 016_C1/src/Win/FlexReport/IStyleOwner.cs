namespace C1.Win.FlexReport
{
	/// <summary>
	/// An object owning chart styles: told when one of them changes.
	/// </summary>
	public interface IStyleOwner
	{
		void OnStyleChanged();
	}
}
