/*
 * Collections and a sorted dictionary whose items carry a back-reference to the container holding
 * them. OwnedCollectionBase sets a Changed flag on every insert, remove, replace and clear, unless
 * an update bracket is open. OwnedCollection and OwnedSortedDictionary reject any item whose Owner
 * is already set, set Owner to themselves on insert, and reset it to null on removal, replacement
 * and clear. OwnedKeyedCollection adds a lazily built key-to-item dictionary that CheckKey fills
 * before each insert or replace, so duplicate keys throw before the list changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GrapeCity.Documents.Common.Localization;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// Represents the ability to specify a reference to an owning object.
	/// </summary>
	/// <remarks>
	/// Owned object must implement this interface to be hosted in an <see cref="OwnedCollection{TItem}" />.
	/// </remarks>
	internal interface IOwnedObject
	{
		/// <summary>
		/// The owning collections set this to themselves on insert and to null on removal; a
		/// non-null value makes the item unaddable elsewhere.
		/// </summary>
		object Owner { get; set; }
	}

	/// <summary>
	/// Represents a strongly-typed collection of objects that can be retrieved by index.
	/// </summary>
	/// <typeparam name="TItem">Type of the item in the collection.</typeparam>
	/// <seealso cref="Collection{T}" />
	internal class OwnedCollectionBase<TItem>
		: Collection<TItem>, IOwnedObject
	{
		private object _owner;
		/// <summary>
		/// Set by OnChanged and cleared only through the Changed setter.
		/// </summary>
		private bool _changed;
		/// <summary>
		/// Depth of open BeginUpdate calls; two BeginUpdate calls need two EndUpdate calls before
		/// changes are flagged again.
		/// </summary>
		private int _updateCounter;

		/// <summary>
		/// Called by the public Owner setter only when the value actually differs.
		/// </summary>
		protected virtual void SetOwner(object value)
		{
			_owner = value;
		}

		protected internal virtual void OnChanged()
		{
			_changed = true;
		}

		#region overridable methods

		protected override void ClearItems()
		{
			base.ClearItems();
			// Edits made while an update bracket is open leave the Changed flag untouched.
			if (!IsUpdating())
				OnChanged();
		}

		protected override void InsertItem(int index, TItem item)
		{
			base.InsertItem(index, item);
			if (!IsUpdating())
				OnChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			if (!IsUpdating())
				OnChanged();
		}

		protected override void SetItem(int index, TItem item)
		{
			base.SetItem(index, item);
			if (!IsUpdating())
				OnChanged();
		}

		#endregion overridable methods

		#region public methods/properties

		/// <summary>
		/// The bracket suppresses only the Changed flag; ownership handling in derived overrides
		/// still runs.
		/// </summary>
		internal void RemoveSilent(TItem item)
		{
			BeginUpdate();
			base.Remove(item);
			EndUpdate();
		}

		internal void AddSilent(TItem item)
		{
			BeginUpdate();
			base.Add(item);
			EndUpdate();
		}

		/// <summary>
		/// The cast holds because the parameterless Collection constructor backs Items with a List.
		/// Sorting sets Changed even while an update bracket is open.
		/// </summary>
		public void Sort(Comparison<TItem> comparison)
		{
			((List<TItem>)Items).Sort(comparison);
			OnChanged();
		}

		public void Sort(IComparer<TItem> comparer)
		{
			((List<TItem>)Items).Sort(comparer);
			OnChanged();
		}

		public void Sort(int index, int count, IComparer<TItem> comparer)
		{
			((List<TItem>)Items).Sort(index, count, comparer);
			OnChanged();
		}

		#endregion public methods/properties

		#region BeginUpdate/EndUpdate/AddRange/IsUpdating - C1.WPF.PropertyGrid compatible

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginUpdate()
		{
			_updateCounter++;
		}

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndUpdate()
		{
			_updateCounter--;
		}

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsUpdating()
		{
			return _updateCounter != 0;
		}

		/// <summary>
		/// Each item goes through Add and InsertItem, so derived ownership and key checks apply to
		/// every item.
		/// </summary>
		public void AddRange(IEnumerable<TItem> items)
		{
			foreach (var item in items)
				Add(item);
		}

		#endregion BeginUpdate/EndUpdate/AddRange/IsUpdating - C1.WPF.PropertyGrid compatible

		#region Changed property - C1.WPF.PropertyGrid compatible

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Changed
		{
			get { return _changed; }
			// Assigning any value, true or false, clears the flag.
			set { _changed = false; }
		}

		#endregion Changed property - C1.WPF.PropertyGrid compatible

		#region Owner property - to fix PropertyGrid issues

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Owner
		{
			get { return _owner; }
			internal set
			{
				// Skipping equal values means SetOwner overrides run only on real changes.
				if (_owner == value)
					return;
				SetOwner(value);
			}
		}

		/// <summary>
		/// The explicit interface setter writes the field directly and bypasses SetOwner; owning
		/// collections use this path when this collection is itself an item.
		/// </summary>
		object IOwnedObject.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		#endregion Owner property - to fix PropertyGrid issues
	}

	/// <summary>
	/// Represents a collection of items implementing <see cref="IOwnedObject"/> interface.
	/// Ensures that no item can belong to more than one collection at a time.
	/// Allows to get the owner of the collection by every item that belongs to the collection.
	/// </summary>
	/// <typeparam name="TItem">Type of the item in the collection.</typeparam>
	internal class OwnedCollection<TItem>
		: OwnedCollectionBase<TItem> where TItem : IOwnedObject
	{
		protected override void ClearItems()
		{
			// Owners are detached before the base clears, since the items can no longer be
			// enumerated afterwards.
			foreach (var item in this)
				if (item != null)
					item.Owner = null;
			base.ClearItems();
		}

		protected override void InsertItem(int index, TItem item)
		{
			if (item != null)
			{
				// Any item with an Owner is rejected, including one already in this collection, so
				// the same instance cannot appear twice.
				if (item.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			base.InsertItem(index, item);
			if (item != null)
				item.Owner = this;
		}

		protected override void RemoveItem(int index)
		{
			// Read before removal because the index no longer refers to this item afterwards.
			var item = this[index];
			base.RemoveItem(index);
			if (item != null)
				item.Owner = null;
		}

		protected override void SetItem(int index, TItem item)
		{
			if (item != null)
			{
				// Putting an item back into its own slot throws, because its Owner is already this
				// collection.
				if (item.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			TItem oldItem = this[index];
			base.SetItem(index, item);
			if (item != null)
				item.Owner = this;
			if (oldItem != null)
				oldItem.Owner = null;
		}
	}

	/// <summary>
	/// Applies the same single-owner rule to dictionary values; keys are unrestricted.
	/// </summary>
	internal class OwnedSortedDictionary<TKey, TValue>
		: ObservableSortedDictionary<TKey, TValue>, IOwnedObject
		where TValue : IOwnedObject
	{
		private object _owner;

		protected virtual void SetOwner(object value)
		{
			_owner = value;
		}

		#region overridable methods

		protected override void ClearItems()
		{
			foreach (var item in Values)
				if (item != null)
					item.Owner = null;
			base.ClearItems();
		}

		protected override void AddItem(TKey key, TValue value)
		{
			if (value != null)
			{
				if (value.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			base.AddItem(key, value);
			if (value != null)
				value.Owner = this;
		}

		protected override bool RemoveItem(TKey key)
		{
			TValue value;
			// The value is captured before removal, and its Owner is reset only if the base
			// reports that it actually removed the entry.
			var hasKey = TryGetValue(key, out value);
			var removed = base.RemoveItem(key);
			if (removed && hasKey && value != null)
				value.Owner = null;
			return removed;
		}

		protected override void SetItem(TKey key, TValue value)
		{
			if (value != null)
			{
				if (value.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			TValue oldValue;
			// When the key is absent, oldValue stays at its default value and nothing is detached.
			TryGetValue(key, out oldValue);
			base.SetItem(key, value);
			if (value != null)
				value.Owner = this;
			if (oldValue != null)
				oldValue.Owner = null;
		}

		#endregion overridable methods

		#region Owner property - to fix PropertyGrid issues

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Owner
		{
			get { return _owner; }
			internal set
			{
				if (_owner == value)
					return;
				SetOwner(value);
			}
		}

		object IOwnedObject.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		#endregion Owner property - to fix PropertyGrid issues
	}

	/// <summary>
	/// Keeps a key-to-item dictionary next to the list for lookup by key; it is created by the
	/// first CheckKey call and dropped on Clear.
	/// </summary>
	internal abstract class OwnedKeyedCollection<TKey, TItem>
		: OwnedCollection<TItem> where TItem : IOwnedObject
	{
		private Dictionary<TKey, TItem> _dict;

		protected abstract TKey GetKeyForItem(TItem item);

		protected override void ClearItems()
		{
			base.ClearItems();
			_dict = null;
		}

		protected override void InsertItem(int index, TItem item)
		{
			if (item != null)
			{
				// Checked here as well, so a key is never registered for an item that the base
				// insert would reject.
				if (item.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			// Passing default as the old key skips, for reference-type keys, the old-key removal
			// in CheckKey.
			CheckKey(item, default /* should never happen */, GetKeyForItem(item));
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			// The dictionary can be null when nothing has been inserted since the last clear.
			if (_dict != null)
				_dict.Remove(GetKeyForItem(item));
		}

		protected override void SetItem(int index, TItem item)
		{

			if (item != null)
			{
				if (item.Owner != null)
					throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			// The new key is registered before the old one is removed, so replacing an item with
			// one that has an equal key throws.
			CheckKey(item, default /* should never happen */, GetKeyForItem(item));
			var oldItem = this[index];
			base.SetItem(index, item);
			if (_dict != null)
				_dict.Remove(GetKeyForItem(oldItem));
		}

		/// <summary>
		/// Can be called with an item's previous and new key. For example, re-keying X from "a" to
		/// "b" adds "b" for X and then removes "a" because it still maps to X. If "b" already
		/// exists, the call throws before anything changes.
		/// </summary>
		public virtual void CheckKey(TItem item, TKey oldKey, TKey newKey)
		{
			if (_dict == null)
				_dict = new Dictionary<TKey, TItem>();
			if (_dict.ContainsKey(newKey))
				throw new Exception(string.Format(Strings.KeyAlreadyExists, GetType().Name, newKey));
			_dict.Add(newKey, item);
			TItem oldItem;
			if (oldKey != null && !EqualityComparer<TKey>.Default.Equals(oldKey, newKey)
				&& _dict.TryGetValue(oldKey, out oldItem) && EqualityComparer<TItem>.Default.Equals(oldItem, item))
				_dict.Remove(oldKey);
		}

		/// <summary>
		/// Looks the item up by key, then finds its position with a linear IndexOf; returns -1 when
		/// the key is absent.
		/// </summary>
		public int IndexOfKey(TKey key)
		{
			if (_dict == null || _dict.Count == 0)
				return -1;
			TItem item;
			if (!_dict.TryGetValue(key, out item))
				return -1;
			return IndexOf(item);
		}

		public bool TryGetValue(TKey key, out TItem item)
		{
			// Before any insert, and after Clear, every lookup fails.
			if (_dict == null)
			{
				item = default;
				return false;
			}
			return _dict.TryGetValue(key, out item);
		}
	}
}
