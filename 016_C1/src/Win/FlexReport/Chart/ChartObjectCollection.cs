using System.Collections;
using System.Collections.Generic;
using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport.Chart
{
	/// <summary>
	/// A typed collection of chart objects with insert, remove and clear hooks: an exception thrown
	/// from <see cref="OnInsertComplete"/> undoes the insert; <see cref="OnRemove"/> and
	/// <see cref="OnClear"/> run while the items are still in the collection.
	/// </summary>
	public abstract class ChartObjectCollection<T> : IEnumerable<T>, IC1SerializableCollection
	{
		private readonly List<T> _list = new List<T>();

		public int Count
		{
			get { return _list.Count; }
		}

		public T this[int index]
		{
			get { return _list[index]; }
		}

		public int IndexOf(T item)
		{
			return _list.IndexOf(item);
		}

		/// <summary>Gets whether the user may not add or remove items (the items are fixed).</summary>
		internal virtual bool InternalIsReadOnly()
		{
			return false;
		}

		internal void InternalAdd(T item)
		{
			int index = _list.Count;
			_list.Add(item);
			try
			{
				OnInsertComplete(index, item);
			}
			catch
			{
				_list.RemoveAt(index);
				throw;
			}
		}

		internal void InternalRemoveAt(int index)
		{
			OnRemove(index, _list[index]);
			_list.RemoveAt(index);
		}

		internal void InternalClear()
		{
			OnClear();
			_list.Clear();
		}

		/// <summary>Adds an item read from report XML.</summary>
		internal virtual void SerializeAdd(object obj)
		{
			InternalAdd((T)obj);
		}

		void IC1SerializableCollection.Add(object obj)
		{
			SerializeAdd(obj);
		}

		internal virtual void OnInsertComplete(int index, T item)
		{
		}

		internal virtual void OnRemove(int index, T item)
		{
		}

		internal virtual void OnClear()
		{
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
