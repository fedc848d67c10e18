namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// The root of a split layout's tree: it stands for the layout's own item list.
    /// </summary>
    internal class ListItemsSplit : GroupWrapper
    {
        public ListItemsSplit()
            : base(null)
        {
        }

        public override string ToString()
        {
            return "Split Layout";
        }
    }
}
