using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using C1.Framework;
using MiscStrings = C1.Win.Input.Localization.Strings.MiscStrings;

namespace C1.Win.Input
{
#pragma warning disable 1591
    /// <summary>
    /// Represents a collection of <see cref="ComboBoxItem"/> objects.
    /// </summary>
    public class ComboBoxItemCollection : ObservableCollection<ComboBoxItem>, IComboBoxCollectionExtended
    {
        #region Fields

        /// <summary>
        /// Every item added to this collection is given this owner, and every item removed has its
        /// owner set back to null.
        /// </summary>
        private readonly IComboBox _owner;

        #endregion Fields

        #region Properties

        /// <summary>
        /// While true, all edits made through this collection throw. The values methods check it
        /// themselves because they write to Items directly.
        /// </summary>
        internal bool IsBoundMode { get; set; }

        #endregion Properties

        #region Ctor

        internal ComboBoxItemCollection(IComboBox ownew) : base()
        {
            _owner = ownew;
        }

        #endregion Ctor

        #region Methods

        #region Override members
        /// <summary>
        /// The four overrides below carry every change made through the standard collection API.
        /// Each one refuses the change in bound mode and keeps each item's owner in step with
        /// whether it is a member.
        /// </summary>
        protected override void SetItem(int index, ComboBoxItem item)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            // The owner is set before the base call so that handlers of the change event already
            // see an owned item. The item being replaced keeps its owner.
            item.SetOwner(_owner);
            base.SetItem(index, item);
        }
        protected override void InsertItem(int index, ComboBoxItem item)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            item.SetOwner(_owner);
            base.InsertItem(index, item);
        }
        protected override void ClearItems()
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            // Owners are cleared while Items still holds the elements, because base.ClearItems
            // empties the list.
            foreach (ComboBoxItem item in Items)
            {
                item.SetOwner(null);
            }
            base.ClearItems();
        }
        protected override void RemoveItem(int index)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            // The item is read before base.RemoveItem, since the index no longer refers to it
            // afterwards.
            Items[index].SetOwner(null);
            base.RemoveItem(index);
        }
        #endregion Override members

        #region Values methods

        /// <summary>
        /// Adds an object to the end of the <see cref="ComboBoxItem"/> collection.
        /// </summary>
        /// <param name="value">The object to be added to the end of the collection. The value can be null.</param>
        /// <returns>The index of the added object.</returns>
        public int AddValue(object value)
        {
            // The item goes through Add, so InsertItem sets its owner and checks bound mode.
            var item = new ComboBoxItem() { Value = value };
            Add(item);
            // IndexOf finds this exact instance, so an equal value already in the list does not
            // change the index that is returned.
            return IndexOf(item);
        }

        /// <summary>
        /// Adds the elements of an <see cref="IEnumerable{Object}"/> to the end of the <see cref="ComboBoxItem"/> collection.
        /// </summary>
        /// <param name="values">The collection whose values should be added to the end of the <see cref="ComboBoxItem"/> collection.</param>
        public void AddRangeValues(IEnumerable<object> values)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            // Items are written straight to the inner list to skip the event for each item. The
            // single Add event raised afterwards lists them all, and nothing is raised when values
            // is empty.
            var addedItems = new List<ComboBoxItem>();
            foreach (object value in values)
            {
                var item = new ComboBoxItem(_owner) { Value = value };
                addedItems.Add(item);
                Items.Add(item);
            }
            if(addedItems.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems));
        }

        /// <summary>
        /// Inserts an object into the <see cref="ComboBoxItem"/> collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The object to insert. The value can be <see langword="null"/>.</param>
        public void InsertValue(int index, object value)
        {
            Insert(index, new ComboBoxItem() { Value = value });
        }

        /// <summary>
        /// Inserts the elements of an <see cref="IEnumerable{Object}"/> into the <see cref="ComboBoxItem"/>>> collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the new elements should be inserted.</param>
        /// <param name="values">The collection whose values should be inserted into the <see cref="ComboBoxItem"/> collection.</param>
        public void InsertRangeValues(int index, IEnumerable<object> values)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            var addedItems = new List<ComboBoxItem>();
            foreach (object value in values)
            {
                var item = new ComboBoxItem(_owner) { Value = value };
                addedItems.Add(item);
                // index moves forward after each insert so the values keep their order. Values a,
                // b inserted at 2 end up at 2 and 3.
                Items.Insert(index, item);
                index++;
            }
            // When the loop ends, index is past the last insert, so index minus the count gives
            // the first position. Two values inserted at 2 leave index at 4, and 4 - 2 = 2.
            if (addedItems.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, index - addedItems.Count));
        }

        /// <summary>
        /// Removes the object with the specified value from the <see cref="ComboBoxItem"/> collection.
        /// </summary>
        /// <param name="value">The value of the object to be removed from the <see cref="ComboBoxItem"/> collection. The value can be <see langword="null"/>.</param>
        public void RemoveAtValue(object value)
        {
            // Reference equality catches a null value matching a null Value. Equals then covers
            // values that are equal but not the same object. Only the first match is removed.
            var itemToRemove = Items.FirstOrDefault(x => x.Value == value || (x.Value != null && x.Value.Equals(value)));
            if (itemToRemove != null)
                Remove(itemToRemove);
        }

        /// <summary>
        /// Removes a range of elements from the <see cref="ComboBoxItem"/> collection.
        /// </summary>
        /// <param name="index"> The zero-based starting index of the range of elements to remove.</param>
        /// <param name="count">The number of elements to remove.</param>
        public void RemoveRange(int index, int count)
        {
            if (IsBoundMode)
                throw new ArgumentException(MiscStrings.ErrCantChangeComboboxItemsCollection);

            var removedItems = new List<ComboBoxItem>();
            // Each removal shifts the next element down to the same index, so index stays fixed. A
            // range that runs past the end throws partway through, after the earlier removals have
            // already been made.
            for (int i = 0; i < count; i++)
            {
                removedItems.Add(Items[index]);
                Items[index].SetOwner(null);
                Items.RemoveAt(index);
            }
            // The Remove event is raised without an index.
            if (removedItems.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
        }
        #endregion Values methods
        #endregion Methods
    }

#pragma warning restore 1591
}
