namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddManualGridTile() or &lt;c1-manual-grid-tile&gt;, taken from its type
    /// name.
    /// </summary>
    internal class ManualGridTile : Tile
    {
    }
}
