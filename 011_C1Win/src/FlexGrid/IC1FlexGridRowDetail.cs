using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The control shown as the details of a grid row.
    /// </summary>
    public interface IC1FlexGridRowDetail
    {
    }
}
