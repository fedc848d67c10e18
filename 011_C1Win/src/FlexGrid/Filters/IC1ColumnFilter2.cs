using System;
using System.Xml;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter that writes and reads its own definition.
    /// </summary>
    public interface IC1ColumnFilter2 : IC1ColumnFilter
    {
    }
}
