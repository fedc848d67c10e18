namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddAutoGridTile() or &lt;c1-auto-grid-tile&gt;, taken from its type name.
    /// </summary>
    internal class AutoGridTile : Tile
    {
    }
}
