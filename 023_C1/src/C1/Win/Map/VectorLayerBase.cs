using System.Drawing;

namespace C1.Win.Map
{
	/// <summary>
	/// The base class of the layers that hold vector items; the items are drawn in order, the last on top.
	/// </summary>
	public abstract class VectorLayerBase : MapLayer
	{
		private readonly MapCollectionBase<VectorItem> _items = new MapCollectionBase<VectorItem>();

		/// <summary>
		/// Initializes a new layer.
		/// </summary>
		protected VectorLayerBase()
		{
			_items.SetNotify(this);
		}

		internal MapCollectionBase<VectorItem> InternalItems
		{
			get { return _items; }
		}

		internal override void Draw(Graphics g, C1Map map)
		{
			foreach (var item in _items)
			{
				if (item.Geometry != null)
					item.Draw(g, map);
			}
		}

		/// <summary>
		/// The topmost item under the point hits.
		/// </summary>
		internal override HitTestInfo HitTest(Graphics g, C1Map map, Point point)
		{
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				var item = _items[i];
				if (item.Geometry != null && item.HitTest(g, map, point))
					return new HitTestInfo(this, item, point);
			}
			return null;
		}
	}
}
