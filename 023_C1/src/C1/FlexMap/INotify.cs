namespace C1.FlexMap
{
	/// <summary>
	/// Receives the change notifications of the objects that it listens to.
	/// </summary>
	public interface INotify
	{
		/// <summary>
		/// Tells that something has changed.
		/// </summary>
		void NotifyChanges();
	}
}
