/*
 * Presents a subset of a parent data handler's rows, given as a list of parent bookmarks, as its
 * own record sequence. Its own bookmark is an index into that list, and each move turns the index
 * into a parent bookmark and positions the parent there. Fields come from the parent, so values
 * are read from the parent's current row. Moving past the end moves the parent past its own last
 * row. The base class restores the parent's original bookmark on Dispose.
 */
namespace C1.Win.FlexReport.CustomFields
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    internal class BookmarkListDataHandler : DataHandlerBasedDataHandler
    {
        // Fields
        private readonly DataHandler _parentDataHandler;
        /// <summary>
        /// Parent bookmarks in visiting order; a duplicate is visited each time it appears.
        /// </summary>
        private readonly List<int> _bookmarks;
        /// <summary>
        /// Index into _bookmarks, from 0 up to Count, where Count means past the end.
        /// </summary>
        private int _position;

        // Methods
        public BookmarkListDataHandler(List<int> bookmarks, DataHandler parentDataHandler)
            : base(parentDataHandler)
        {
            this._bookmarks = bookmarks;
            this._parentDataHandler = parentDataHandler;
            this._position = 0;
            // Shares the parent's field collection, so field values follow whatever row the parent
            // is on.
            this.m_Fields = this._parentDataHandler.Fields;
        }

        public override bool BOF()
        {
            return (this._position == 0);
        }

        public override int Count
        {
            get { return this._bookmarks.Count; }
        }

        public override bool EOF()
        {
            return (this._position >= this._bookmarks.Count);
        }

        public override int GetBookmark()
        {
            // Returns the list index, not a parent bookmark; SetBookmark here takes the same kind
            // of index back.
            return this._position;
        }

        public override void MoveFirst()
        {
            this._position = 0;
            // On an empty list, indexing [0] throws ArgumentOutOfRangeException.
            this._parentDataHandler.SetBookmark((int)this._bookmarks[0]);
        }

        public override void MoveLast()
        {
            this._position = this._bookmarks.Count - 1;
            this._parentDataHandler.SetBookmark((int)this._bookmarks[this._position]);
        }

        public override void MoveNext()
        {
            // Stops at Count, so once past the end further calls change nothing.
            if (this._position < this._bookmarks.Count)
            {
                this._position++;
                if (this._position < this._bookmarks.Count)
                {
                    this._parentDataHandler.SetBookmark((int)this._bookmarks[this._position]);
                }
                else
                {
                    // Past the end: with 3 bookmarks, position goes from 2 to 3, and the parent is
                    // moved beyond its last row rather than left on the last bookmarked one.
                    this._parentDataHandler.MoveLast();
                    this._parentDataHandler.MoveNext();
                }
            }
        }

        public override void MovePrevious()
        {
            if (this._position > 0)
            {
                this._position--;
                this._parentDataHandler.SetBookmark((int)this._bookmarks[this._position]);
            }
        }

        public override void SetBookmark(int bookmark)
        {
            // An index at or beyond Count acts as past the end, as in MoveNext.
            this._position = bookmark;
            if (bookmark < this._bookmarks.Count)
            {
                this._parentDataHandler.SetBookmark((int)this._bookmarks[this._position]);
            }
            else
            {
                this._parentDataHandler.MoveLast();
                this._parentDataHandler.MoveNext();
            }
        }
    }
}
