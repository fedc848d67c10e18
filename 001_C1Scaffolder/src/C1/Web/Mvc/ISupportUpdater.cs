namespace C1.Web.Mvc
{
    /// <summary>
    /// A component that can be filled from a control found in a view and written back over it.
    /// </summary>
    internal interface ISupportUpdater
    {
        MVCControl ParsedSetting { get; set; }
    }
}
