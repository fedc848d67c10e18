using System;
using System.Collections.Generic;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The footer rows of the grid and their descriptions.
    /// </summary>
    public class Footers
    {
        internal Footers(C1FlexGridBase grid)
        {
        }
    }
}
