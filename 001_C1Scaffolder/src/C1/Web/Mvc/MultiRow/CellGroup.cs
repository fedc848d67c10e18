using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Web.Mvc.MultiRow
{
    /// <summary>
    /// A group of cells of a multi-row layout.
    /// </summary>
    internal class CellGroup
    {
        readonly List<Cell> _cells = new List<Cell>();

        [DefaultValue(null)]
        public string Header { get; set; }

        [DefaultValue(1)]
        public int Colspan { get; set; } = 1;

        public IList<Cell> Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// A deep copy: the copy's cells are new cells with the same settings.
        /// </summary>
        public object Clone()
        {
            var group = new CellGroup { Header = Header, Colspan = Colspan };
            foreach (var cell in _cells)
            {
                group._cells.Add(new Cell { Binding = cell.Binding, Header = cell.Header, Colspan = cell.Colspan });
            }

            return group;
        }

        public override string ToString()
        {
            return Header ?? "Group";
        }
    }
}
