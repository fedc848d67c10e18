using System.Drawing;
using C1.ExpressionEditor.Engine;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// An expression item in the completion popup, with its icon.
	/// </summary>
	internal class ListBoxItem
	{
		public ListBoxItem(ExpressionItem item, Image image)
		{
			Item = item;
			Image = image;
		}

		public ExpressionItem Item { get; private set; }

		public Image Image { get; private set; }

		public string Name
		{
			get { return Item.Name; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
