namespace C1.Win.FlexReport.Chart
{
    /// <summary>
    /// A collection of ChartValueLabel objects.
    /// </summary>
    public class ChartValueLabelsCollection : ChartObjectCollection<ChartValueLabel>
    {
        /// <summary>
        /// Deserialization goes through InternalAdd, so loaded labels get the same ownership check
        /// as Add.
        /// </summary>
        internal override void SerializeAdd(object obj)
        {
            ChartValueLabel label = (ChartValueLabel)obj;
            InternalAdd(label);
        }

        /// <summary>
        /// Runs after the base insert; throwing here for a label whose Parent is already set
        /// rejects a label that belongs to another collection, or to this one a second time.
        /// </summary>
        internal override void OnInsertComplete(int index, ChartValueLabel label)
        {
            if (label.Parent != null)
            {
                throw new System.ArgumentException(string.Format(Strings.ChartFieldExceptionItemNotBelong, "Chart3DValueLabel"));
            }

            base.OnInsertComplete(index, label);
            // Parent is set only after the base insert succeeds, so a failed insert leaves the
            // label unowned.
            label.Parent = this;
        }

        internal override void OnRemove(int index, ChartValueLabel label)
        {
            base.OnRemove(index, label);
            // Clearing Parent after removal lets the same label be added to another collection
            // later.
            label.Parent = null;
        }

        internal override void OnClear()
        {
            base.OnClear();
            // The base clear runs first, yet the loop still visits every label, so each one loses
            // its owner and can be added elsewhere.
            foreach (ChartValueLabel label in this)
            {
                label.Parent = null;
            }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="label">Inserted item.</param>
        public void Add(ChartValueLabel label)
        {
            InternalAdd(label);
        }

        /// <summary>
        /// Creates new item and adds it to the collection.
        /// </summary>
        /// <returns>Inserted item.</returns>
        public ChartValueLabel AddNewLabel()
        {
            ChartValueLabel label = new ChartValueLabel();
            Add(label);
            return label;
        }

        /// <summary>
        /// Removes the item at the specified index from the collection.
        /// </summary>
        /// <param name="index">Zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            InternalRemoveAt(index);
        }

        /// <summary>
        /// Removes an item from the collection.
        /// </summary>
        /// <param name="label">Specified item to remove.</param>
        public void Remove(ChartValueLabel label)
        {
            int index = IndexOf(label);
            // A label not in this collection is ignored instead of raising an error.
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            InternalClear();
        }
    }
}
