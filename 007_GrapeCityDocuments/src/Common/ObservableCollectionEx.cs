using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// Represents a collecion that will raise the <see cref="ObservableCollection&lt;T&gt;.CollectionChanged" />
	/// event only once after a number of items have been added to the collection.
	/// </summary>
	/// <seealso cref="ObservableCollection&lt;T&gt;" />
	/// <remarks>
	/// This collection is used when a list of items needs to be initialized. After initialization,
	/// it can provide regular change notifications.
	/// </remarks>
	internal class ObservableCollectionEx<TItem>
		: ObservableCollection<TItem>
	{
		private bool _changed;
		private int _updateCounter;


		/// <summary>
		/// While an update is in progress the event is dropped, not queued, so nothing is raised
		/// for those changes when the counter returns to zero.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_updateCounter == 0)
			{
				base.OnCollectionChanged(e);
				// Set only when an event is actually raised, so silent additions never mark the
				// collection as changed.
				_changed = true;
			}
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (_updateCounter == 0)
			{
				base.OnPropertyChanged(e);
				_changed = true;
			}
		}

		#region update/suspend methods

		/// <summary>
		/// Adds item silently, without raising change event.
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddSilent(TItem item)
		{
			BeginUpdate();
			try
			{
				base.Add(item);
			}
			finally
			{
				EndUpdate();
			}
		}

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
			// Calls must be balanced with BeginUpdate; an extra call makes the counter negative
			// and notifications stay suppressed until it returns to zero.
			_updateCounter--;
		}

		#endregion update/suspend methods

		#region public methods/properties

		/// <summary>
		/// For internal purposes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Changed
		{
			get { return _changed; }
			// Any assignment, true or false, resets the flag; it can only be set by a raised
			// notification.
			set { _changed = false; }
		}

		#endregion public methods/properties
	}
}
