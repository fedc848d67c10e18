using System;
using System.Collections.Generic;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Describes one footer row: its caption and aggregates.
    /// </summary>
    public class FooterDescription
    {
        public FooterDescription()
        {
        }
    }
}
