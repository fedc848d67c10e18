using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// A sorted dictionary whose changes go through overridable methods and end in OnChanged.
	/// Between BeginUpdate and EndUpdate changes are made silently: OnChanged is not called and
	/// Changed stays as it was.
	/// </summary>
	internal class ObservableSortedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		private readonly SortedDictionary<TKey, TValue> _items;
		private int _updateCounter;
		private bool _changed;

		public ObservableSortedDictionary()
		{
			_items = new SortedDictionary<TKey, TValue>();
		}

		public ObservableSortedDictionary(IComparer<TKey> comparer)
		{
			_items = new SortedDictionary<TKey, TValue>(comparer);
		}

		#region overridable methods

		protected virtual void ClearItems()
		{
			_items.Clear();
			Notify();
		}

		protected virtual void AddItem(TKey key, TValue value)
		{
			_items.Add(key, value);
			Notify();
		}

		protected virtual bool RemoveItem(TKey key)
		{
			bool res = _items.Remove(key);
			if (res)
				Notify();
			return res;
		}

		protected virtual void SetItem(TKey key, TValue value)
		{
			_items[key] = value;
			Notify();
		}

		/// <summary>
		/// Called after each change made outside an update.
		/// </summary>
		protected virtual void OnChanged()
		{
			_changed = true;
		}

		#endregion

		private void Notify()
		{
			if (_updateCounter == 0)
				OnChanged();
		}

		public void BeginUpdate()
		{
			_updateCounter++;
		}

		public void EndUpdate()
		{
			_updateCounter--;
		}

		/// <summary>
		/// Set by a change made outside an update; any assignment resets it.
		/// </summary>
		public bool Changed
		{
			get { return _changed; }
			set { _changed = false; }
		}

		#region IDictionary

		public TValue this[TKey key]
		{
			get { return _items[key]; }
			set { SetItem(key, value); }
		}

		public ICollection<TKey> Keys => _items.Keys;

		public ICollection<TValue> Values => _items.Values;

		public int Count => _items.Count;

		public bool IsReadOnly => false;

		public void Add(TKey key, TValue value) => AddItem(key, value);

		public void Add(KeyValuePair<TKey, TValue> item) => AddItem(item.Key, item.Value);

		public void Clear() => ClearItems();

		public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

		public bool ContainsKey(TKey key) => _items.ContainsKey(key);

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

		public bool Remove(TKey key) => RemoveItem(key);

		public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && RemoveItem(item.Key);

		public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		#endregion
	}
}
