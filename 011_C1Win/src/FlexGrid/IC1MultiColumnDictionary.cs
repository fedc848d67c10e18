using System;
using System.Collections;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A data map whose values have several columns: the cell shows the display value of a key.
	/// </summary>
	public interface IC1MultiColumnDictionary : IDictionary
	{
		/// <summary>
		/// Gets the text shown for a key.
		/// </summary>
		string GetDisplayValue(object key);
	}
}
