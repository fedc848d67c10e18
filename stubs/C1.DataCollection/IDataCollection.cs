// Stand-in for C1.DataCollection's IDataCollection: a collection shown one page at a time.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace C1.DataCollection
{
	public interface IDataCollection<T> : IReadOnlyList<T>, INotifyCollectionChanged
	{
		int GetPagesCount();
		int GetCurrentPage();
		Task MoveToPageAsync(int pageIndex, CancellationToken cancellationToken);
	}
}
