// Stand-in for C1.Web.Mvc.Grid.Fluent's FlexGridGroupPanelBuilder: the builder of a FlexGridGroupPanel.
using C1.Web.Mvc.Fluent;

namespace C1.Web.Mvc.Grid.Fluent
{
    /// <summary>
    /// Configures a <see cref="FlexGridGroupPanel{T}"/>.
    /// </summary>
    public class FlexGridGroupPanelBuilder<T> : BaseBuilder<FlexGridGroupPanel<T>, FlexGridGroupPanelBuilder<T>>
    {
        /// <summary>
        /// Creates the builder of the group panel.
        /// </summary>
        public FlexGridGroupPanelBuilder(FlexGridGroupPanel<T> groupPanel) : base(groupPanel)
        {
        }
    }
}
