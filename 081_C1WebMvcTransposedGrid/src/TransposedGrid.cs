using C1.Web.Mvc.TransposedGrid.Fluent;
using System;
using System.ComponentModel;
using System.Web.Mvc;
using C1.Web.Mvc.WebResources;
using C1.Web.Mvc.TransposedGrid.WebResources;
namespace C1.Web.Mvc.TransposedGrid
{
    /// <summary>
    /// The TransposedGrid control presents data in a grid where rows and columns are 
    /// reversed. Rows shows columns in the data source, with each record displayed in 
    /// a column of its own.
    /// </summary>
    /// <typeparam name="T">The type of items in the collection.</typeparam>
    [Scripts(typeof(C1.Web.Mvc.TransposedGrid.WebResources.Definitions.TransposedGrid))]
    public class TransposedGrid<T> : FlexGridBase<T>
    {
        /// <summary>
        /// The trailing dot lets the client module name be joined directly with a type name.
        /// </summary>
        private const string ClientModuleTransposedGrid = "grid.transposed.";
        internal override string ClientSubModule => ClientModuleTransposedGrid;
        /// <summary>
        /// Points licence detection at this assembly's LicenseDetector instead of the base grid's.
        /// </summary>
        internal override Type LicenseDetectorType => typeof(global::C1.Web.Mvc.TransposedGrid.LicenseDetector);

        /// <summary>
        /// Creates one <see cref="TransposedGrid{T}" /> instance.
        /// </summary>
        /// <param name="helper">The HtmlHelper object of current control scope.</param>
        /// <param name="selector">The selector of the element which hosts the control.</param>
        public TransposedGrid(HtmlHelper helper, string selector = null) : base(helper, selector)
        {
            // Defaults are set in the constructor, after the base constructor has run, so they
            // override whatever the base class assigned.
            this.Initialize();
        }

        /// <summary>
        /// The values set here must match the DefaultValue attributes below; values equal to a
        /// DefaultValue are treated as defaults.
        /// </summary>
        private void Initialize()
        {
            // Sorting starts off; the page must turn it on through SortingType.
            this.SortingType = Grid.AllowSorting.None;
            this.HeadersVisibility = Grid.HeadersVisibility.Row;
        }

        /// <summary>
        /// A value indicating whether to automatically generate rows for each object in the View data.
        /// </summary>
        public virtual bool AutoGenerateRows { get; set; }

        /// <summary>
        /// Sets whether the user can do sorting by double clicking on the column headers.
        /// </summary>
        [DefaultValue(Grid.AllowSorting.None)]
        public override Grid.AllowSorting SortingType { get; set; }

        /// <summary>
        /// Sets the headers visibility of the grid.
        /// </summary>
        [DefaultValue(Grid.HeadersVisibility.Row)]
        public override Grid.HeadersVisibility HeadersVisibility { get; set; }
    }
}
