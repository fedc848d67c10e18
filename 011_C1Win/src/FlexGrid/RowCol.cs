using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The base of Row and Column: size, visibility, style, data type and format of one row or column.
    /// </summary>
    public abstract class RowCol
    {
    }
}
