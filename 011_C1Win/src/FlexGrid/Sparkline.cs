using System;
using System.Drawing;
using System.Collections;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A small chart of a cell's list of numbers.
    /// </summary>
    public class Sparkline
    {
    }
}
