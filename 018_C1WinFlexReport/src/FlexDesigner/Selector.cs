using System.Collections.Generic;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// The designer's selection of bands and bricks; the first selected is the primary one.
	/// </summary>
	public class Selector
	{
		private readonly List<BBId> _items = new List<BBId>();

		public BBId PrimarySelection
		{
			get { return _items.Count == 0 ? new BBId() : _items[0]; }
		}

		public int SelectedItemsCount
		{
			get { return _items.Count; }
		}

		public IEnumerable<BBId> SelectedItems
		{
			get { return _items; }
		}

		public bool IsSectionSelected(BBId id)
		{
			return !id.IsBrick && _items.Contains(id);
		}

		public bool IsSelected(BBId id)
		{
			return _items.Contains(id);
		}

		/// <summary>Adds the item, as the primary one if asked, after clearing the selection if asked.</summary>
		public void Select(BBId id, bool clear, bool primary)
		{
			if (clear)
				_items.Clear();
			_items.Remove(id);
			if (primary)
				_items.Insert(0, id);
			else
				_items.Add(id);
		}

		public void Clear()
		{
			_items.Clear();
		}
	}
}
