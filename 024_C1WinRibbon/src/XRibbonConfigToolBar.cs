using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The element that shows a <see cref="RibbonConfigToolBar"/> in the ribbon.
	/// </summary>
	internal class XRibbonConfigToolBar : Element
	{
		public XRibbonConfigToolBar(RibbonConfigToolBar owner)
		{
			Owner = owner;
		}

		internal RibbonConfigToolBar Owner { get; private set; }
	}
}
