// Stand-in for C1.Web.Mvc's Column (the MVC controls' base, which no folder holds): a grid column that the column builders add.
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
