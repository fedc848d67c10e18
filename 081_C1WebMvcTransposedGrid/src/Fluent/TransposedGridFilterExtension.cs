using C1.Web.Mvc.Fluent;
using System;

namespace C1.Web.Mvc.TransposedGrid.Fluent
{
    /// <summary>
    /// Extension methods which add filtering to the <see cref="TransposedGridBuilder{T}"/>.
    /// </summary>
    public static class TransposedGridFilterExtension
    {
        /// <summary>
        /// Makes this <see cref="TransposedGrid{T}"/> have ability of filtering when End-User is using it.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="transposedGridBuilder"><see cref="TransposedGrid{T}" /> which need to be filterable.</param>
        /// <param name="gridFilterBuilder">Builder action uses to config <see cref="FlexGridFilter{T}"/>.
        /// The "ds" in "ds =&gt; ds.UseConfigPage()" is a <see cref="FlexGridFilterBuilder{T}"/>.
        /// </param>
        /// <returns>Current builder.</returns>
        public static TransposedGridBuilder<T> Filterable<T>(this TransposedGridBuilder<T> transposedGridBuilder, Action<FlexGridFilterBuilder<T>> gridFilterBuilder)
        {
            TransposedGrid<T> grid = transposedGridBuilder.Object;
            // The filter is bound to this grid when it is created, before any configuration runs.
            FlexGridFilter<T> filter = new FlexGridFilter<T>(grid);
            // The caller's action runs before the filter is registered, so it sees a filter that
            // is not yet in Extenders; an exception thrown here leaves the grid unfiltered.
            gridFilterBuilder(new FlexGridFilterBuilder<T>(filter));
            // Each call adds another filter; calling Filterable twice registers two extenders on
            // the same grid.
            grid.Extenders.Add(filter);
            return transposedGridBuilder;
        }
        /// <summary>
        /// Makes this <see cref="TransposedGrid{T}"/> have ability of filtering when the End-User is using it.<br />
        /// This overload use default configuration of <see cref="FlexGridFilter{T}"/>.
        /// </summary>
        /// <typeparam name="T">The data type of the data items in the data source.</typeparam>
        /// <param name="transposedGridBuilder"><see cref="TransposedGrid{T}" /> which need to be filterable.</param>
        /// <returns>Current builder.</returns>
        public static TransposedGridBuilder<T> Filterable<T>(this TransposedGridBuilder<T> transposedGridBuilder)
        {
            TransposedGrid<T> grid = transposedGridBuilder.Object;
            // This overload skips configuration and registers a filter with its default settings.
            FlexGridFilter<T> filter = new FlexGridFilter<T>(grid);
            grid.Extenders.Add(filter);
            return transposedGridBuilder;
        }
        /// <summary>
        /// Makes this <see cref="TransposedGrid{T}"/> have ability of filtering when End-User is using it.
        /// </summary>
        /// <param name="transposedGridBuilder"><see cref="TransposedGrid{T}" /> which need to be filterable.</param>
        /// <param name="gridFilterBuilder">Builder action uses to config <see cref="FlexGridFilter{T}"/>.
        /// The "ds" in "ds =&gt; ds.UseConfigPage()" is a <see cref="FlexGridFilterBuilder{T}"/>.
        /// </param>
        /// <returns>Current builder.</returns>
        public static TransposedGridBuilder<object> Filterable(this TransposedGridBuilder<object> transposedGridBuilder, Action<FlexGridFilterBuilder<object>> gridFilterBuilder)
        {
            // Same steps as the generic overload, for grids whose items are typed only as object.
            TransposedGrid<object> grid = transposedGridBuilder.Object;
            FlexGridFilter<object> filter = new FlexGridFilter<object>(grid);
            gridFilterBuilder(new FlexGridFilterBuilder<object>(filter));
            grid.Extenders.Add(filter);
            return transposedGridBuilder;
        }
        /// <summary>
        /// Makes this <see cref="TransposedGrid{T}"/> have ability of filtering when the End-User is using it.<br />
        /// This overload use default configuration of <see cref="FlexGridFilter{T}"/>.
        /// </summary>
        /// <param name="transposedGridBuilder"><see cref="TransposedGrid{T}" /> which need to be filterable.</param>
        /// <returns>Current builder.</returns>
        public static TransposedGridBuilder<object> Filterable(this TransposedGridBuilder<object> transposedGridBuilder)
        {
            // Object-typed form of the default overload; no configuration action is run.
            TransposedGrid<object> grid = transposedGridBuilder.Object;
            FlexGridFilter<object> filter = new FlexGridFilter<object>(grid);
            grid.Extenders.Add(filter);
            return transposedGridBuilder;
        }
    }
}
