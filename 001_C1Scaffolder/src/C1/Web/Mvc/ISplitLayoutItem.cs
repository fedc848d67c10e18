namespace C1.Web.Mvc
{
    /// <summary>
    /// An item of a split layout: a split group or a split tile.
    /// </summary>
    internal interface ISplitLayoutItem
    {
    }
}
