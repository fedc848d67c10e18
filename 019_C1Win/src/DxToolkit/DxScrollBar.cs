namespace C1.Win.DxToolkit
{
	/// <summary>
	/// A scroll bar element, vertical or horizontal.
	/// </summary>
	internal abstract class DxScrollBar : DxElement
	{
		protected DxScrollBar(bool vertical)
		{
			Vertical = vertical;
		}

		public bool Vertical { get; private set; }
	}
}
