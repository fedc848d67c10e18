using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Binds the grid's model to a data source through a CurrencyManager.
    /// </summary>
    internal class GridDataSource : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
