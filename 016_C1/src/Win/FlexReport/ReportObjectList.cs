using System.Collections;
using System.Collections.Generic;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A list of report objects; derived lists take ownership of the items they add.
	/// </summary>
	public abstract class ReportObjectList<T> : IEnumerable<T>
	{
		private readonly List<T> _items = new List<T>();

		internal List<T> Items
		{
			get { return _items; }
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public T this[int index]
		{
			get { return _items[index]; }
		}

		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>Gets the report the list belongs to, or null.</summary>
		public abstract C1FlexReport Report { get; }

		/// <summary>
		/// The per-item hooks of derived lists do not run here.
		/// </summary>
		internal virtual void ClearInt()
		{
			_items.Clear();
		}

		internal virtual void AddInt(T item)
		{
			_items.Add(item);
		}

		internal virtual void RemoveAtInt(int index)
		{
			_items.RemoveAt(index);
		}

		/// <summary>
		/// The item is moved without ownership hooks, so it keeps its owner.
		/// </summary>
		internal virtual void MoveInt(int index, int newIndex)
		{
			MoveItem(index, newIndex);
		}

		/// <summary>
		/// newIndex counts positions after the removal: moving index 0 to 2 in [a, b, c] gives [b,
		/// c, a].
		/// </summary>
		internal void MoveItem(int index, int newIndex)
		{
			T item = _items[index];
			_items.RemoveAt(index);
			_items.Insert(newIndex, item);
		}

		/// <summary>
		/// Additions go through AddInt so that the ownership hooks of derived lists run.
		/// </summary>
		internal virtual void InternalAdd(T item)
		{
			AddInt(item);
		}

		internal virtual void InternalRemoveAt(int index)
		{
			RemoveAtInt(index);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
