using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Loads and caches the images of cells.
    /// </summary>
    internal class ImageWorkerService : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
