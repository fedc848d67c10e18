// Stand-in for C1.Web.Mvc's ColumnBase: a grid column's binding, header and the flags the client reads.
using System.ComponentModel;
using System.Web.Mvc;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The base of a grid's columns: the bound property and the header.
    /// </summary>
    public abstract class ColumnBase
    {
        /// <summary>
        /// Creates the column in the scope of the helper.
        /// </summary>
        protected ColumnBase(HtmlHelper helper)
        {
            AllowDragging = true;
            AllowResizing = true;
            Visible = true;
        }

        /// <summary>
        /// The name of the item's property that the column shows.
        /// </summary>
        public string Binding { get; set; }

        /// <summary>
        /// The header text; the binding where it is not set.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Whether the column's cells merge with equal neighbours.
        /// </summary>
        public virtual bool AllowMerging { get; set; }

        /// <summary>
        /// Whether the user may drag the column.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool AllowDragging { get; set; }

        /// <summary>
        /// Whether the user may resize the column.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool AllowResizing { get; set; }

        /// <summary>
        /// Whether the column is shown.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool Visible { get; set; }
    }
}
