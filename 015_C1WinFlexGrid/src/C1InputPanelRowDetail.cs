/*
 * Shows one parent-grid row as an input panel whose editors are bound to that row's record. Setup
 * builds a BindingSource over the parent's DataSource and DataMember and moves it to the row's
 * data index. It then applies the parent's current sort to it and binds the panel. UpdateSize fits
 * the height to the last panel item. Removing unhooks the per-item commit handlers that Setup
 * attached. The panel's DataSource marks a detail as already set up, and _immediateCommit records
 * whether handlers still need removing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using C1.Win.InputPanel;


namespace C1.Win.FlexGrid
{
    [ToolboxItem(false)]
    public class C1InputPanelRowDetail : System.Windows.Forms.UserControl, C1.Win.FlexGrid.IC1FlexGridRowDetail
    {
        private static object s_lock = new object();
        private static bool? s_licensed = null;
        /// <summary>
        /// Extra pixels that UpdateSize adds below the last panel item.
        /// </summary>
        private const int c_margin = 4;

        #region ** fields

        /// <summary>
        /// Created in each Setup over the parent's data and positioned on this detail's row. It is
        /// used as the panel's data source and as the target of EndEdit.
        /// </summary>
        private System.Windows.Forms.BindingSource _bindingSource;
        /// <summary>
        /// True once Setup has hooked ChangeCommitted on the items. Removing uses it so the
        /// handlers are unhooked only once.
        /// </summary>
        private bool _immediateCommit;
        private System.ComponentModel.IContainer components;
        protected C1.Win.InputPanel.C1InputPanel C1InputPanel;
        #endregion

        #region ** construction

        public C1InputPanelRowDetail()
        {
            if (s_licensed == null)
            {
                lock (s_lock)
                {
                    C1.Util.Licensing.ProviderInfo.Validate(typeof(C1InputPanelRowDetail), this);
                    s_licensed = true;
                }
            }
            InitializeComponent();
        }
        #endregion

        #region ** object model

        public virtual void Setup(C1FlexGrid parentGrid, int rowIndex)
        {
            // setup InputPanel for the row's data
            if (parentGrid == null)
            {
                return;
            }
            // Check that the detail isn't already set up
            if (null != C1InputPanel.DataSource)
            {
                return;
            }

            // The item count is taken before binding. If binding makes the panel generate its own
            // items the count changes, and that is how a generated panel is told apart from a
            // designer-filled one below.
            InputComponentCollection items = C1InputPanel.Items;
            int itemCount = items.Count;

            string dataMember = parentGrid.DataMember;
            object dataSource = parentGrid.DataSource;
            if (null == dataSource) return;

            _bindingSource = new BindingSource(dataSource, dataMember);
            // DataIndex maps the grid row to its position in the data list. A negative value falls
            // back to position 0.
            int dataIndex = parentGrid.Rows[rowIndex].DataIndex;
            try
            {
                _bindingSource.Position = (dataIndex < 0) ? 0 : dataIndex;
            }
            catch (Exception ex)
            {
                GridErrorEventArgs args = new GridErrorEventArgs(-1, -1, ex, false);
                if (parentGrid != null)
                    parentGrid.RaiseGridError(args);
                return;
            }

            BindingContext bindingContext = parentGrid.BindingContext;
            if (bindingContext != null)
            {
                // The currency manager for the parent's binding exposes the list the grid shows.
                // If both it and the new list support sorting, the parent's sort descriptions are
                // applied to the detail list.
                CurrencyManager currencyManager = bindingContext[dataSource, dataMember] as CurrencyManager;
                if (currencyManager != null)
                {
                    IBindingListView sourceBindingListView = currencyManager.List as IBindingListView;
                    IBindingListView detailBindingListView = _bindingSource.List as IBindingListView;
                    if (sourceBindingListView != null && detailBindingListView != null && sourceBindingListView.SupportsSorting && detailBindingListView.SupportsSorting)
                    {
                        detailBindingListView.ApplySort(sourceBindingListView.SortDescriptions);
                    }
                }
                // The panel is bound only when the parent has a BindingContext. Otherwise it keeps
                // no DataSource, and the steps below work on unbound items.
                C1InputPanel.DataSource = _bindingSource;
            }

            // Generated items may start with a header, then a navigator, then a separator. Each is
            // removed only if it is next at the front, so the panel keeps just the field editors.
            if (itemCount != items.Count)
            {
                // remove auto created components
                if (items[0] is InputGroupHeader)
                {
                    items.RemoveAt(0);
                }
                if (items.Count > 0 && items[0] is InputDataNavigator)
                {
                    items.RemoveAt(0);
                }
                if (items.Count > 0 && items[0] is InputSeparator)
                {
                    items.RemoveAt(0);
                }
            }
            else
            {
                // In a designer-filled panel, items that have a DataField but no DataSource of
                // their own are pointed at the panel's binding source.
                foreach (var item in items)
                {
                    var input = item as C1.Win.InputPanel.InputComponent;
                    if (input != null && !string.IsNullOrEmpty(input.DataField) && input.DataSource == null)
                    {
                        input.DataSource = C1InputPanel.DataSource;
                    }
                }
            }

            // Without DelayedCommit, each committed item change is written to the record at once
            // through EndEdit.
            if ((parentGrid.EditOptions & EditFlags.DelayedCommit) == 0)
            {
                _immediateCommit = true;
                foreach(var item in items)
                {
                    var input = item as C1.Win.InputPanel.InputComponent;
                    if (input != null)
                    {
                        input.ChangeCommitted += InputComponent_ChangeCommitted;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the binding source's current edit, pushing the committed values into the bound
        /// record.
        /// </summary>
        private void InputComponent_ChangeCommitted(object sender, EventArgs e)
        {
            _bindingSource.EndEdit();
        }

        /// <summary>
        /// Lays out the panel first so item bounds are current. Height is then the last item's
        /// bottom plus twice the BorderStyle value plus c_margin. For example, bottom 200 with
        /// FixedSingle (1) gives 200+2+4=206. With no items the height stays 0.
        /// </summary>
        public virtual void UpdateSize(C1FlexGrid parentGrid, int rowIndex, Size proposedSize)
        {
            Size size = Size.Empty;
            size.Width = proposedSize.Width;
            if (C1InputPanel.Items != null && C1InputPanel.Items.Count > 0)
            {
                C1InputPanel.Element.Layout();
                size.Height = C1InputPanel.Items[C1InputPanel.Items.Count - 1].Bounds.Bottom + 2 * (int)BorderStyle + c_margin;
            }
            this.Size = size;
        }

        public virtual void Removing(C1FlexGrid parentGrid, int rowIndex)
        {
            // Unhooks the handlers added by Setup and clears the flag, so a repeated call does
            // nothing.
            if (_immediateCommit)
            {
                foreach (var item in this.C1InputPanel.Items)
                {
                    var input = item as C1.Win.InputPanel.InputComponent;
                    if (input != null)
                    {
                        input.ChangeCommitted -= InputComponent_ChangeCommitted;
                    }
                }
                _immediateCommit = false;
            }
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
        /// Builds the panel docked to fill the control, with its element auto-sizing in width and
        /// height and its settings batched between BeginInit/EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            this.C1InputPanel = new C1.Win.InputPanel.C1InputPanel();
            ((System.ComponentModel.ISupportInitialize)(this.C1InputPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // C1InputPanel
            // 
            this.C1InputPanel.AutoSizeElement = ((C1.Framework.AutoSizeElement)((C1.Framework.AutoSizeElement.Width | C1.Framework.AutoSizeElement.Height)));
            this.C1InputPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1InputPanel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.C1InputPanel.Location = new System.Drawing.Point(0, 0);
            this.C1InputPanel.Name = "C1InputPanel";
            this.C1InputPanel.Size = new System.Drawing.Size(240, 150);
            this.C1InputPanel.TabIndex = 0;
            // 
            // C1InputPanelRowDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.C1InputPanel);
            this.Name = "C1InputPanelRowDetail";
            this.Size = new System.Drawing.Size(240, 150);
            ((System.ComponentModel.ISupportInitialize)(this.C1InputPanel)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
