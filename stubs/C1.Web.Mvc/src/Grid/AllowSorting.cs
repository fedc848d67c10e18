// Stand-in for C1.Web.Mvc.Grid's AllowSorting enum.
namespace C1.Web.Mvc.Grid
{
    /// <summary>
    /// How the user may sort the grid by clicking its headers.
    /// </summary>
    public enum AllowSorting
    {
        /// <summary>No sorting.</summary>
        None,
        /// <summary>By one column at a time.</summary>
        SingleColumn,
        /// <summary>By several columns.</summary>
        MultiColumn
    }
}
