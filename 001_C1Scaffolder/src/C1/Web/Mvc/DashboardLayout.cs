using System.Collections;
using System.ComponentModel;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The design model of the DashboardLayout control: its layout type and the groups and tiles of that layout.
    /// </summary>
    internal class DashboardLayout : Component
    {
        readonly ArrayList _layoutItems = new ArrayList();

        public DashboardLayout()
            : base("DashboardLayout")
        {
        }

        [DefaultValue(LayoutType.Flow)]
        public LayoutType LayoutType { get; set; }

        /// <summary>
        /// The top-level groups (or, for the flow and split layouts, also tiles).
        /// </summary>
        public IList LayoutItems
        {
            get { return _layoutItems; }
        }
    }
}
