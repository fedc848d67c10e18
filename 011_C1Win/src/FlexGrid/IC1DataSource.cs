using System;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A data source that wants to know when a control bound to it scrolls (such as one that loads its
	/// items page by page).
	/// </summary>
	public interface IC1DataSource
	{
		/// <summary>
		/// Called when a bound control scrolled.
		/// </summary>
		void BoundControlScrolled();
	}
}
