using C1.Web.Mvc.Fluent;
namespace C1.Web.Mvc.TransposedGrid.Fluent
{
    /// <summary>
    /// Extension method for <see cref="ControlBuilderFactory"/>.
    /// </summary>
    public static class ControlBuilderFactoryExtension
    {
        /// <summary>
        /// Create one <see cref="TransposedGridBuilder{T}"/> instance to config <see cref="TransposedGrid{T}"/>.
        /// </summary>
        /// <typeparam name="T">The data type of the data items in the data source.</typeparam>
        /// <param name="controlBuilderFactory">The factory which creates the builder.</param>
        /// <param name="selector">The selector of the element which hosts the control.</param>
        /// <returns>Current builder.</returns>
        public static TransposedGridBuilder<T> TransposedGrid<T>(this ControlBuilderFactory controlBuilderFactory, string selector = null)
        {
            // The grid is built with the factory's HtmlHelper, so it renders in the current view's
            // scope; a null selector is passed through to the grid unchanged.
            return new TransposedGridBuilder<T>(new TransposedGrid<T>(controlBuilderFactory._helper, selector));
        }    
    }
}
