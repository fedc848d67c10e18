using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A list of cell ranges, such as the grid's custom merged ranges.
    /// </summary>
    public class CellRangeCollection : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            return null;
        }
    }
}
