namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddFlowTile() or &lt;c1-flow-tile&gt;, taken from its type name.
    /// </summary>
    internal class FlowTile : Tile
    {
    }
}
