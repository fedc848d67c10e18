using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Represents the method that handles the GridChanged event.
    /// </summary>
    public delegate void GridChangedEventHandler(object sender, GridChangedEventArgs e);
}
