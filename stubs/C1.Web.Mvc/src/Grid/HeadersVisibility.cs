// Stand-in for C1.Web.Mvc.Grid's HeadersVisibility enum.
namespace C1.Web.Mvc.Grid
{
    /// <summary>
    /// Which headers the grid shows.
    /// </summary>
    public enum HeadersVisibility
    {
        /// <summary>No headers.</summary>
        None,
        /// <summary>Column headers only.</summary>
        Column,
        /// <summary>Row headers only.</summary>
        Row,
        /// <summary>Column and row headers.</summary>
        All
    }
}
