using System.Web.Mvc;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A column of a grid.
    /// </summary>
    public class Column : ColumnBase
    {
        /// <summary>
        /// Creates the column in the scope of the helper.
        /// </summary>
        public Column(HtmlHelper helper) : base(helper)
        {
        }
    }
}
