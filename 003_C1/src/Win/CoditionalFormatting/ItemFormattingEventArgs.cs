/*
 * Carries the item index and field name for one formatting request, plus a Style slot that a
 * handler may fill.
 */
using System;

namespace C1.Win.CoditionalFormatting
{
    public class ItemFormattingEventArgs : EventArgs
    {
        public ItemFormattingEventArgs(int item, string field)
        {
            Item = item;
            Field = field;
        }

        public IItemStyle Style { get; set; }
        public int Item { get; set; }
        public string Field { get; set; }
    }
}
