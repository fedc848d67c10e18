using System;

namespace C1.Win.FlexReport
{
    /// <summary>
    /// The collection of <see cref="ParagraphItem"/> items.
    /// </summary>
    public class ParagraphItemCollection : ReportObjectList<ParagraphItem>
    {
        private ParagraphField _owner;

        internal ParagraphItemCollection(ParagraphField owner)
        {
            _owner = owner;
        }

        #region Internal Members

        internal override void ClearInt()
        {
            // Owners are released before the list is emptied, so the detached items can later be
            // added to another paragraph.
            foreach (ParagraphItem item in this.Items)
                item.Owner = null;
            this.Items.Clear();
        }
        internal override void AddInt(ParagraphItem item)
        {
            // Setting the owner is what makes a later add of this item fail the owner check.
            item.Owner = _owner;
            this.Items.Add(item);
        }
        internal override void RemoveAtInt(int index)
        {
            // The owner is released before removal, which lets the item be added again. The index
            // must be in range.
            this.Items[index].Owner = null;
            this.Items.RemoveAt(index);
        }
        internal override void MoveInt(int index, int newIndex)
        {
            this.MoveItem(index, newIndex);
        }

        /// <summary>
        /// Any item that already has an owner is refused, even one owned by this same field, so
        /// adding an item twice throws.
        /// </summary>
        internal override void InternalAdd(ParagraphItem item)
        {
            if (item.Owner != null)
                throw new Exception(Strings.ParagraphItemAlreadyHasParentParagraphField);

            base.InternalAdd(item);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Adds a new Text item to collection and sets its value.
        /// </summary>
        /// <param name="text">Text to be added</param>
        public ParagraphText Add(string text)
        {
            ParagraphText res = new ParagraphText();
            res.Text.Value = text;
            this.InternalAdd(res);
            return res;
        }

        /// <summary>
        /// Adds a new Paragraph item to collection.
        /// </summary>
        /// <param name="item">Item to be added</param>
        public void Add(ParagraphItem item)
        {
            this.InternalAdd(item);
        }

        /// <summary>
        /// Removes item from collection by index.
        /// </summary>
        /// <param name="index">Item index</param>
        public void RemoveAt(int index)
        {
            this.InternalRemoveAt(index);
        }

        /// <summary>
        /// Removes item from collection.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void Remove(ParagraphItem item)
        {
            int index = IndexOf(item);
            // An item that is not in the collection is ignored and nothing is removed.
            if (index >= 0)
                this.InternalRemoveAt(index);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            this.ClearInt();
        }

        public override C1FlexReport Report
        {
            get
            {
                // A collection without an owning field belongs to no report and returns null.
                if (_owner != null)
                    return _owner.ParentReport;

                return null;
            }
        }

        #endregion
    }
}
