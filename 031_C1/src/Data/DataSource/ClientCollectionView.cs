using System;
using System.Collections.ObjectModel;

namespace C1.Data.DataSource
{
    /// <summary>
    /// The rows of a <see cref="ClientViewSource"/> as a control shows them: one slot a row, null
    /// until the row is loaded.
    /// </summary>
    public class ClientCollectionView : ObservableCollection<object>
    {
        internal ClientCollectionView(ClientViewSource owner)
        {
            Owner = owner;
            for (int i = 0; i < owner.RowCount; i++)
                Items.Add(null);
        }

        /// <summary>
        /// Gets the view source of this view.
        /// </summary>
        public ClientViewSource Owner { get; private set; }

        /// <summary>
        /// Loads the rows from <paramref name="first"/> on, <paramref name="count"/> of them, that are not loaded yet;
        /// the range is clipped to the rows there are.
        /// </summary>
        public void LoadRows(int first, int count)
        {
            int end = Math.Min(Count, first + count);
            for (int i = Math.Max(0, first); i < end; i++)
            {
                if (this[i] == null)
                    this[i] = Owner.LoadRow(i);
            }
        }
    }
}
