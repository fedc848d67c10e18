// Stand-in for C1.Web.Mvc.Fluent's FlexGridFilterBuilder: the builder of a FlexGridFilter.
namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// Configures a <see cref="FlexGridFilter{T}"/>.
    /// </summary>
    public class FlexGridFilterBuilder<T> : BaseBuilder<FlexGridFilter<T>, FlexGridFilterBuilder<T>>
    {
        /// <summary>
        /// Creates the builder of the filter.
        /// </summary>
        public FlexGridFilterBuilder(FlexGridFilter<T> filter) : base(filter)
        {
        }
    }
}
