namespace C1.Win.Map
{
	/// <summary>
	/// An object that holds back its change notifications while a designer dialog edits it.
	/// </summary>
	public interface IEditingNotify
	{
		/// <summary>
		/// Gets or sets whether the object is being edited.
		/// </summary>
		bool OnEditing { get; set; }
	}
}
