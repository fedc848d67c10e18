namespace C1.Web.Mvc
{
    /// <summary>
    /// How a control is written in a view.
    /// </summary>
    public enum BlockCodeType
    {
        /// <summary>
        /// A Razor code block: @(Html.C1().FlexGrid()...).
        /// </summary>
        Code,

        /// <summary>
        /// An ASP.NET Core tag helper: &lt;c1-flex-grid ...&gt;.
        /// </summary>
        Tag
    }
}
