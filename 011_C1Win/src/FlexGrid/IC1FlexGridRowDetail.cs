using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The control shown as the details of a grid row (it must be a Control); the grid sets it up for
	/// the row, lets it size itself and tells it when it goes.
	/// </summary>
	public interface IC1FlexGridRowDetail
	{
		/// <summary>Fills the control from a row of the parent grid.</summary>
		void Setup(C1FlexGrid parentGrid, int rowIndex);

		/// <summary>Sizes the control; the proposed size has the grid's width.</summary>
		void UpdateSize(C1FlexGrid parentGrid, int rowIndex, Size proposedSize);

		/// <summary>Called before the control is removed.</summary>
		void Removing(C1FlexGrid parentGrid, int rowIndex);
	}
}
