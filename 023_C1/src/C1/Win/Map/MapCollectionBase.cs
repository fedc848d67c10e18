using System;
using System.Collections.ObjectModel;
using C1.FlexMap;

namespace C1.Win.Map
{
	/// <summary>
	/// A collection of map objects: it listens to the changes of its items and reports them, and its own
	/// additions and removals, to its owner. While a designer dialog edits it, it reports nothing.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public class MapCollectionBase<T> : Collection<T>, INotify, INotifier, IEditingNotify where T : class
	{
		private INotify _notify;
		private bool _onEditing;

		void INotifier.SetNotify(INotify notify)
		{
			SetNotify(notify);
		}

		internal void SetNotify(INotify notify)
		{
			_notify = notify;
		}

		bool IEditingNotify.OnEditing
		{
			get { return _onEditing; }
			set { _onEditing = value; }
		}

		void INotify.NotifyChanges()
		{
			NotifyChanges();
		}

		internal void NotifyChanges()
		{
			if (!_onEditing && _notify != null)
				_notify.NotifyChanges();
		}

		/// <summary>
		/// Creates a new item with the item type's parameterless constructor.
		/// </summary>
		internal virtual T CreateNew()
		{
			return (T)Activator.CreateInstance(typeof(T));
		}

		/// <summary>
		/// Inserts an item and listens to it.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			Listen(item, this);
			NotifyChanges();
		}

		/// <summary>
		/// Replaces an item.
		/// </summary>
		protected override void SetItem(int index, T item)
		{
			Listen(this[index], null);
			base.SetItem(index, item);
			Listen(item, this);
			NotifyChanges();
		}

		/// <summary>
		/// Removes an item.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			Listen(this[index], null);
			base.RemoveItem(index);
			NotifyChanges();
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (var item in this)
				Listen(item, null);
			base.ClearItems();
			NotifyChanges();
		}

		private static void Listen(T item, INotify notify)
		{
			var notifier = item as INotifier;
			if (notifier != null)
				notifier.SetNotify(notify);
		}
	}
}
