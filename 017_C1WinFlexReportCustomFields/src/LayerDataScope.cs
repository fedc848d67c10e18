/*
 * Exposes a map layer as a named data scope with a data handler. On Dispose it moves the handler
 * back to the bookmark it had when the scope was created. With needDispose it also owns the
 * handler and data source, disposing the one and closing the other. Dispose acts once; later calls
 * return at once.
 */
namespace C1.Win.FlexReport.CustomFields
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using C1.Win.FlexReport.CustomFields.Maps;

    internal class LayerDataScope : DataScope, IDisposable
    {
        private DataSource _dataSource;
        private DataHandler _dataHandler;
        private readonly LayerBase _layer;
        private readonly string _name;

        private readonly bool _needDispose;
        private readonly int _bookmark;
        private bool _disposed;

        public LayerDataScope(LayerBase layer, DataSource dataSource, DataHandler dataHandler
            , string name, bool needDispose)
        {
            this._layer = layer;
            this._dataSource = dataSource;
            this._dataHandler = dataHandler;
            this._name = name;
            this._needDispose = needDispose;
            // A null handler is allowed; _bookmark then stays 0 and is not used.
            if (dataHandler != null)
            {
                this._bookmark = dataHandler.GetBookmark();
            }
        }

        public override object Source
        {
            get { return this._layer; }
        }

        public override string Name
        {
            get { return this._name; }
        }

        public override DataHandler DataHandler
        {
            get { return this._dataHandler; }
        }

        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
            if (this._dataHandler != null)
            {
                this._dataHandler.SetBookmark(this._bookmark);
                if (this._needDispose)
                {
                    this._dataHandler.Dispose();
                }
            }

            // Cleared whether owned or not, so the DataHandler property returns null after
            // disposal.
            this._dataHandler = null;

            if (this._dataSource != null && this._needDispose)
            {
                this._dataSource.Close();
            }

            this._dataSource = null;
        }
    }
}
