namespace C1.Win.FlexGrid
{
	using System;

	/// <summary>
	/// <para>Provides data for the <see cref="C1FlexGridBase.GridChanged"/> event.</para>
	/// </summary>
	public class GridChangedEventArgs : EventArgs
	{
		internal GridChangedEventArgs(GridChangedTypeEnum gridChangedType)
		{
			// -1 in every coordinate means the change concerns no particular cell or range.
			r1 = r2 = c1 = c2 = -1;
			GridChangedType = gridChangedType;
		}
		internal GridChangedEventArgs(GridChangedTypeEnum gridChangedType, int row1, int col1, int row2, int col2)
		{
			r1 = row1;
			c1 = col1;
			r2 = row2;
			c2 = col2;
			GridChangedType = gridChangedType;
		}
		/// <summary>
		/// A single cell change sets only the first corner; the second stays -1.
		/// </summary>
		internal GridChangedEventArgs(GridChangedTypeEnum gridChangedType, int row, int col)
		{
			r1 = row;
			c1 = col;
			r2 = c2 = -1;
			GridChangedType = gridChangedType;
		}
		/// <summary>
		/// <para>Gets the type of grid changed.</para>
		/// </summary>
		public GridChangedTypeEnum GridChangedType { get; }

		/// <summary>
		/// <para>Represents the first row or -1 if there is no row.</para>
		/// </summary>
		public int r1 { get; }
		/// <summary>
		/// <para>Represents the first column or -1 if there is no column.</para>
		/// </summary>
		public int c1 { get; }
		/// <summary>
		/// <para>Represents the second row or -1 if there is no row.</para>
		/// </summary>
		public int r2 { get; }
		/// <summary>
		/// <para>Represents the second column or -1 if there is no column.</para>
		/// </summary>
		public int c2 { get; }
	}
}
