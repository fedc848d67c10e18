namespace C1.Win.TreeView
{
	/// <summary>
	/// An editor of node cells: it takes the cell's value when editing starts and gives the
	/// edited value back when it ends.
	/// </summary>
	internal interface IC1TreeEditor
	{
		/// <summary>
		/// Shows the value and the edit format of the cell.
		/// </summary>
		void SetValue(object value, string format);

		/// <summary>
		/// Gets the edited value.
		/// </summary>
		object GetValue();
	}
}
