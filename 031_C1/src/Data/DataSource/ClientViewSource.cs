using System.Collections;

namespace C1.Data.DataSource
{
    /// <summary>
    /// A view source of a data source: its rows, loaded into <see cref="View"/> all at once or, in
    /// virtual mode, as they come into view.
    /// </summary>
    public class ClientViewSource
    {
        readonly IList _rows;

        /// <summary>
        /// Creates the view source of <paramref name="rows"/> in <paramref name="dataSourceOwner"/>.
        /// </summary>
        public ClientViewSource(IC1DataSource dataSourceOwner, IList rows, VirtualModeKind virtualMode)
        {
            DataSourceOwner = dataSourceOwner;
            _rows = rows;
            VirtualMode = virtualMode;
            View = new ClientCollectionView(this);
            if (virtualMode == VirtualModeKind.None)
                View.LoadRows(0, rows.Count);
        }

        /// <summary>
        /// Gets the data source that owns this view source.
        /// </summary>
        public IC1DataSource DataSourceOwner { get; private set; }

        /// <summary>
        /// Gets or sets how the rows are loaded.
        /// </summary>
        public VirtualModeKind VirtualMode { get; set; }

        /// <summary>
        /// Gets the view that controls bind to.
        /// </summary>
        public ClientCollectionView View { get; private set; }

        internal int RowCount
        {
            get { return _rows.Count; }
        }

        internal object LoadRow(int index)
        {
            return _rows[index];
        }
    }
}
