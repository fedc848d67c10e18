// Stand-in for C1.Web.Mvc.Grid's AllowDragging enum.
namespace C1.Web.Mvc.Grid
{
    /// <summary>
    /// What the user may drag.
    /// </summary>
    public enum AllowDragging
    {
        /// <summary>Nothing.</summary>
        None,
        /// <summary>Columns.</summary>
        Columns,
        /// <summary>Rows.</summary>
        Rows,
        /// <summary>Columns and rows.</summary>
        Both
    }
}
