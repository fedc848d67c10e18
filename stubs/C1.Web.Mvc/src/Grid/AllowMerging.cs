// Stand-in for C1.Web.Mvc.Grid's AllowMerging enum.
namespace C1.Web.Mvc.Grid
{
    /// <summary>
    /// Which cells the grid merges where neighbours hold the same value.
    /// </summary>
    public enum AllowMerging
    {
        /// <summary>No merging.</summary>
        None,
        /// <summary>Cells of the grid's body.</summary>
        Cells,
        /// <summary>Column headers.</summary>
        ColumnHeaders,
        /// <summary>Row headers.</summary>
        RowHeaders,
        /// <summary>All headers.</summary>
        AllHeaders,
        /// <summary>Everything.</summary>
        All
    }
}
