using System;
using System.Collections;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A node of the outline tree: a row that heads a group of rows.
    /// </summary>
    public class Node
    {
        internal Node(Row row)
        {
        }
    }
}
