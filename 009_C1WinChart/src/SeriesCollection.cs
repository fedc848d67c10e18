using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Collections.Specialized;
namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a collection of <see cref="C1.Win.Chart.Series"/> objects.
    /// </summary>
    [ListBindable(false)]
    public class SeriesCollection : ObservableCollection<Series>
    {
        private IList<C1.Chart.ISeries> _list;

        /// <summary>
        /// Clears items from collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Every series is disposed while still in the collection, before the base call empties
            // it.
            foreach (Series item in this)
            {
                item.Dispose();
            }

            base.ClearItems();
        }

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            // An invalid index throws here, before anything is disposed or removed.
            this[index].Dispose();

            base.RemoveItem(index);
        }

        /// <summary>
        /// Invokes when the collection is changed.
        /// </summary>
        /// <param name="e">It contains information about the change.</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Clearing the cache on every change event, including Reset from ClearItems, before
            // the handlers run forces the next List read, theirs too, to rebuild.
            _list = null;

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Provides native list of series.
        /// </summary>
        public IList<C1.Chart.ISeries> List
        {
            get
            {
                // ToList takes a snapshot, so the cached list does not follow later changes until
                // it is rebuilt on the next read after any collection change.
                return _list ?? (_list = this.ToList<C1.Chart.ISeries>());
            }
        }
    }
}
