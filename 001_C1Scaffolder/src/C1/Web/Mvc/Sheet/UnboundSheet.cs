using System.ComponentModel;

namespace C1.Web.Mvc.Sheet
{
    /// <summary>
    /// An empty sheet of a given size.
    /// </summary>
    internal class UnboundSheet : Sheet
    {
        [DefaultValue(0)]
        public int RowCount { get; set; }

        [DefaultValue(0)]
        public int ColumnCount { get; set; }

        /// <summary>
        /// A new sheet of the size an empty workbook starts with.
        /// </summary>
        public static UnboundSheet CreateNew()
        {
            return new UnboundSheet { RowCount = 20, ColumnCount = 8 };
        }
    }
}
