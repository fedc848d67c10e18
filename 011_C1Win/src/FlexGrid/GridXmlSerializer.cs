using System;
using System.Xml;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Writes the grid to XML and reads it back.
    /// </summary>
    internal class GridXmlSerializer
    {
        internal GridXmlSerializer(C1FlexGridBase grid)
        {
        }
    }
}
