namespace C1.FlexMap
{
	/// <summary>
	/// An object that reports its changes to one <see cref="INotify"/> listener.
	/// </summary>
	public interface INotifier
	{
		/// <summary>
		/// Sets the listener that receives the changes.
		/// </summary>
		void SetNotify(INotify notify);
	}
}
