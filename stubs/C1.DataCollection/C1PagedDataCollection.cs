// Stand-in for C1.DataCollection's C1PagedDataCollection: the items of a source split into pages of PageSize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace C1.DataCollection
{
	/// <summary>
	/// Holds the current page of the source's items. Page 0 always exists, even when the source is empty.
	/// </summary>
	public class C1PagedDataCollection<T> : IDataCollection<T>
	{
		readonly List<T> _source;
		int _page;

		public C1PagedDataCollection(IEnumerable source)
		{
			_source = source.Cast<T>().ToList();
		}

		public int PageSize { get; set; } = 10;

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int GetPagesCount()
		{
			return (_source.Count + PageSize - 1) / PageSize;
		}

		public int GetCurrentPage()
		{
			return _page;
		}

		public Task MoveToPageAsync(int pageIndex, CancellationToken cancellationToken)
		{
			if (pageIndex < 0 || pageIndex > Math.Max(0, GetPagesCount() - 1))
				throw new ArgumentOutOfRangeException(nameof(pageIndex));
			cancellationToken.ThrowIfCancellationRequested();
			_page = pageIndex;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			return Task.FromResult(0);
		}

		public int Count
		{
			get { return Math.Max(0, Math.Min(PageSize, _source.Count - _page * PageSize)); }
		}

		public T this[int index]
		{
			get { return _source[_page * PageSize + index]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _source.Skip(_page * PageSize).Take(Count).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
