namespace C1.Web.Mvc
{
    /// <summary>
    /// A tile that can sit in a SplitGroup's Children.
    /// </summary>
    internal class SplitTile : Tile, ISplitLayoutItem
    {
    }
}
