namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// A tile of the layout, under its group (or at the top of a flow layout).
    /// </summary>
    internal class TileWrapper : GroupTileWrapper
    {
        public TileWrapper(IGroupTileWrapper parent, C1.Web.Mvc.Tile tile)
            : base(parent, tile)
        {
            Tile = tile;
        }

        public C1.Web.Mvc.Tile Tile { get; private set; }
    }
}
