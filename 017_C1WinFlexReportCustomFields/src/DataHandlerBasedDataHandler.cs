/*
 * Base for handlers layered on a parent handler: it remembers the parent's bookmark at
 * construction and moves the parent back there on the first Dispose, so derived handlers may
 * reposition the parent freely.
 */
namespace C1.Win.FlexReport.CustomFields
{
    internal abstract class DataHandlerBasedDataHandler : DataHandler
    {
        private readonly DataHandler _parentDataHandler;
        private readonly int _bookmark;

        private bool _disposed;

        protected DataHandlerBasedDataHandler(DataHandler parentDataHandler)
        {
            this._parentDataHandler = parentDataHandler;
            this._bookmark = parentDataHandler.GetBookmark();
        }

        public DataHandler ParentDataHandler
        {
            get { return this._parentDataHandler; }
        }

        public override void Dispose()
        {
            // base.Dispose runs on every call; only the bookmark restore is guarded by _disposed.
            base.Dispose();

            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
            this._parentDataHandler.SetBookmark(this._bookmark);
        }
    }
}
