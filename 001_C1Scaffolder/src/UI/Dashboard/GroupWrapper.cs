namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// A group of the layout; groups stand at the top of the tree (split groups also inside other split groups).
    /// </summary>
    internal class GroupWrapper : GroupTileWrapper
    {
        public GroupWrapper(C1.Web.Mvc.Group group)
            : base(null, group)
        {
            Group = group;
        }

        public C1.Web.Mvc.Group Group { get; private set; }
    }
}
