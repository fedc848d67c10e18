using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A group of a split layout; it holds tiles and further groups.
    /// </summary>
    internal class SplitGroup : Group, ISplitLayoutItem
    {
        readonly List<ISplitLayoutItem> _children = new List<ISplitLayoutItem>();

        public IList<ISplitLayoutItem> Children
        {
            get { return _children; }
        }
    }
}
