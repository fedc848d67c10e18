namespace C1.Win.TreeView
{
	/// <summary>
	/// An element that shows the value of a node cell.
	/// </summary>
	internal interface ICellContentPresenter
	{
		void SetValue(object value);

		void SetStyle(TreeNodeCellStyles styles);

		void SetFormat(string format);
	}
}
