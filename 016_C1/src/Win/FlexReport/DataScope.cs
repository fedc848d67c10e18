namespace C1.Win.FlexReport
{
	/// <summary>
	/// A named scope of data that expressions read: its source object and the cursor over its records.
	/// </summary>
	public abstract class DataScope
	{
		public abstract object Source { get; }

		public abstract string Name { get; }

		public abstract DataHandler DataHandler { get; }
	}
}
