using System;
using System.Collections.ObjectModel;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The rules of a column's editor; each rule added learns its column.
    /// </summary>
    public class ValidationRuleCollection : Collection<ValidationRule>
    {
        private readonly Column _column;

        internal ValidationRuleCollection(Column column)
        {
            _column = column;
        }

        protected override void InsertItem(int index, ValidationRule item)
        {
            item.Column = _column;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, ValidationRule item)
        {
            item.Column = _column;
            base.SetItem(index, item);
        }
    }
}
