using C1.WPF.Grid;
using System;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Provides properties and methods to handle the GroupCellCollapsing and GroupCellExpanding events.
    /// </summary>
    public class GroupCellEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor and exposed through getters alone, so
        /// handlers see the range and action exactly as the raiser passed them.
        /// </summary>
        private C1.WPF.Grid.GridCellRange _range;
        private CollapseExpandAction _action;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupCellEventArgs"/> class.
        /// </summary>
        public GroupCellEventArgs(GridCellRange rng, CollapseExpandAction action)
        {           
            _range = rng;
            _action = action;     
        }

        /// <summary>
        /// Gets  the <see cref="CollapseExpandAction"/> object.
        /// </summary>
        public CollapseExpandAction Action
        {
            // Lets one handler tell a collapse from an expand when the same args type serves both
            // events.
            get { return _action; }
        }

        /// <summary>
        /// Gets the cell range.
        /// </summary>
        public GridCellRange CellRange
        {
            get { return _range; }
        }
    }
}
