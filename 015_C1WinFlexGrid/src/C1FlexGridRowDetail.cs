/*
 * Hosts one nested grid that fills the control and shows, under a parent-grid row, the list held
 * in that row's first list-typed column. Setup binds the nested grid once. UpdateSize fits the
 * control's height to the nested rows, and Removing does nothing. The nested grid's DataSource
 * serves as the "already set up" marker, so a second Setup call leaves it unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace C1.Win.FlexGrid
{
    [ToolboxItem(false)]
    public class C1FlexGridRowDetail : System.Windows.Forms.UserControl, IC1FlexGridRowDetail
    {
        private static object s_lock = new object();
        private static bool? s_licensed = null;

        //-----------------------------------------------------------------------------
        #region ** fields

        private System.ComponentModel.IContainer components;
        protected C1FlexGrid C1FlexGrid;
        #endregion

        //-----------------------------------------------------------------------------
        #region ** construction

        public C1FlexGridRowDetail()
        {
            // Once the first instance has set the static flag, later instances skip license
            // validation.
            if (s_licensed == null)
            {
                lock (s_lock)
                {
                    C1.Util.Licensing.ProviderInfo.Validate(typeof(C1FlexGridRowDetail), this);
                    s_licensed = true;
                }
            }
            InitializeComponent();
        }
        #endregion

        //-----------------------------------------------------------------------------
        #region ** object model

        public virtual void Setup(C1FlexGrid parentGrid, int rowIndex)
        {
            if (parentGrid == null)
            {
                return;
            }
            // Check that the detail isn't already set up
            if (null != C1FlexGrid.DataSource)
            {
                return;
            }

            object dataSource = parentGrid.DataSource;
            // With no parent data source there is nothing to take nested rows from, so the nested
            // grid stays unbound.
            if (null == dataSource) return;

            // find appropriate column with DataType assignable from IList
            Column columnWithNestedData = null;
            // Only the first column whose DataType implements IList is used. byte[] is excluded
            // because arrays implement IList but hold binary data. For example, columns typed
            // (int, byte[], List<Order>) pick the List<Order> column.
            foreach (C1.Win.FlexGrid.Column col in parentGrid.Cols)
            {
                Type t = col.DataType;
                if (t != null && typeof(System.Collections.IList).IsAssignableFrom(t) && t != typeof(byte[]))
                {
                    columnWithNestedData = col;
                    break;
                }
            }

            // Get the dataSource for the column which is a list
            dataSource = (columnWithNestedData == null) ? null : columnWithNestedData[rowIndex];

            // Setup the detail grid's dataSource
            C1FlexGrid.DataSource = dataSource;
        }

        /// <summary>
        /// Width follows the proposed size. Height is the bottom edge of the last nested row plus
        /// room for a horizontal scrollbar plus 4 pixels. For example, a last-row Bottom of 120
        /// with a 17-pixel scrollbar gives 141. With no rows the height is just the scrollbar plus
        /// 4.
        /// </summary>
        public virtual void UpdateSize(C1FlexGrid parentGrid, int rowIndex, Size proposedSize)
        {
            Size size = Size.Empty;
            size.Width = proposedSize.Width;
            int bottom = C1FlexGrid.Rows.Count > 0 ? C1FlexGrid.Rows[C1FlexGrid.Rows.Count - 1].Bottom : 0;
            size.Height = SystemInformation.HorizontalScrollBarHeight + bottom + 4; // Bottom is left for bottom grid border
            this.Size = size;

        }

        /// <summary>
        /// This detail keeps no per-row subscriptions or state to undo, so removal needs no
        /// cleanup.
        /// </summary>
        public virtual void Removing(C1FlexGrid parentGrid, int rowIndex)
        {
            return;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the nested grid docked to fill the control, with its settings batched between
        /// BeginInit/EndInit and Suspend/ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.C1FlexGrid = new C1.Win.FlexGrid.C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.C1FlexGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // C1FlexGrid
            // 
            this.C1FlexGrid.ColumnInfo = "10,1,0,0,0,-1,Columns:";
            this.C1FlexGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FlexGrid.Location = new System.Drawing.Point(0, 0);
            this.C1FlexGrid.Name = "C1FlexGrid";
            this.C1FlexGrid.Size = new System.Drawing.Size(240, 150);
            this.C1FlexGrid.TabIndex = 0;
            //
            // C1FlexGridRowDetail
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.C1FlexGrid);
            this.Size = new System.Drawing.Size(240, 150);
            this.Name = "C1FlexGridRowDetail";
            ((System.ComponentModel.ISupportInitialize)(this.C1FlexGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
