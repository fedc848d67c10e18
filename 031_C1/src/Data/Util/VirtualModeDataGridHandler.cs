/*
 * Estimates which data grid rows are on screen so that virtual row loading knows what to fetch.
 * When the grid has items and a vertical scroll bar with a positive Maximum, the scroll position
 * gives the first row. Otherwise, when scrolled to the top or with no scroll bar, the grid height
 * and row height give a row count starting at zero.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using C1.Data.DataSource;

namespace C1.Data.Util
{
    internal class VirtualModeDataGridHandler
    {
        internal bool GetVisibleRows(ClientViewSource source, DataGrid grid, ScrollBar vertScrollBar, out int first, out int count)
        {
            // Both outputs stay -1 whenever the method returns false.
            first = count = -1;

            if (!ControlUtil.IsAlive(grid))
                return false;

            if (!ControlUtil.IsAlive(vertScrollBar))
                vertScrollBar = null;

            if (grid.Items.Count > 0 && vertScrollBar != null && vertScrollBar.Maximum > 0)
            {
                first = (int)vertScrollBar.Value;
                // For example, 100 items and a Maximum of 85 give a count of 15, starting at the
                // current scroll value.
                count = Math.Abs(grid.Items.Count - (int)vertScrollBar.Maximum);
                return true;
            }
            // The height estimate always starts at row 0, so it is used only when there is no
            // scroll bar or it sits at the top.
            if (vertScrollBar == null || vertScrollBar.Value == 0)
            {
                if (EstimateVisibleItemCount(grid, out count))
                {
                    first = 0;
                    return true;
                }                    
            }

            return false;
        }


        static bool IsEmpty(double value)
        {
            // Treats an unset size (NaN) and anything under one pixel as missing.
            return double.IsNaN(value) || value < 1;
        }

        bool EstimateVisibleItemCount(DataGrid grid, out int count)
        {
            count = -1;

            if (!ControlUtil.IsAlive(grid))
                return false;

            var height = grid.ActualHeight;
            if (IsEmpty(height)) height = grid.Height;          
            if (IsEmpty(height)) return false;

            var rowHeight = grid.RowHeight;
            // Falls back to the RowHeight default registered for the grid's actual type, and then
            // to 10.
            if (IsEmpty(rowHeight)) rowHeight = (double)DataGrid.RowHeightProperty.GetMetadata(grid.GetType()).DefaultValue;
            if (IsEmpty(rowHeight)) rowHeight = 10;

            // For example, a height of 200 and a row height of 25 give 8 + 3 = 11 rows.
            count = ((int)(height / rowHeight)) + 3;
            return true;
        }
    }

}
