namespace C1.Web.Mvc
{
    /// <summary>
    /// The layouts a dashboard arranges its tiles in.
    /// </summary>
    internal enum LayoutType
    {
        Flow,
        AutoGrid,
        ManualGrid,
        Split
    }
}
