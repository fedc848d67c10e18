// Stand-in for C1.DataEngine's DataList: rows held in memory, sortable by a column.
using System;
using System.Collections.Generic;

namespace C1.DataEngine
{
    /// <summary>
    /// Rows held in memory.
    /// </summary>
    public class DataList : IDataList
    {
        public List<Column> Columns { get; } = new List<Column>();

        public List<object[]> Rows { get; } = new List<object[]>();

        /// <summary>
        /// Sorts the rows in place by the named column (case ignored); nulls come first in ascending order.
        /// </summary>
        public static void Sort(IDataList data, string column, bool ascending)
        {
            int index = data.Columns.FindIndex(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ArgumentException($"No column '{column}'.", nameof(column));
            }
            var comparer = Comparer<object>.Default;
            data.Rows.Sort((a, b) => ascending ? comparer.Compare(a[index], b[index]) : comparer.Compare(b[index], a[index]));
        }
    }
}
