using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A group of the manual-grid layout. Its tiles are written as c1-manual-grid-tile children.
    /// </summary>
    internal class ManualGridGroup : Group
    {
        readonly List<ManualGridTile> _children = new List<ManualGridTile>();

        public IList<ManualGridTile> Children
        {
            get { return _children; }
        }
    }
}
