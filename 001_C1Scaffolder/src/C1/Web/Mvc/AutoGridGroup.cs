using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A group of the auto-grid layout. Its tiles are written as c1-auto-grid-tile children.
    /// </summary>
    internal class AutoGridGroup : Group
    {
        readonly List<AutoGridTile> _children = new List<AutoGridTile>();

        public IList<AutoGridTile> Children
        {
            get { return _children; }
        }
    }
}
