/*
 * Connects a self-referencing tree to an ADO.NET DataView, treating each DataRow as a node and
 * reading the key and parent key columns by name. BindDataSource unwraps a BindingSource, DataSet
 * or DataTable to a DataView before the base binding runs, and disposing the view unbinds the
 * connector. Tree edits are written back to the view's underlying table rows with EventsLook set,
 * so the base handler ignores the ListChanged events they raise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.TreeView
{
    internal class DataViewSelfReferencingDataConnector : BaseSelfReferencingEventsDataConnector
    {
        #region Datasource
        
        private string _dataMember;

        public DataView SourceDataView
        {
            get { return DataSource as DataView; }
        }

        #endregion

        public DataViewSelfReferencingDataConnector(string dataMember) : base()
        {
            this._dataMember = dataMember;
        }

        protected override void AddToEventStack(C1TreeNode node, object dataSource)
        {
            DataView source = (DataView)dataSource;
            // Each view is subscribed only once; a second call for the same view does nothing.
            if (!EventsStack.ContainsKey(source))
            {
                source.ListChanged += DataSource_ListChanged;
                EventsStack.Add(source, node);
            }
        }

        protected override void UnbindFromEventStack(object dataSource)
        {
            DataView source = (DataView)dataSource;
            // Only detaches the handler; the EventsStack entry is not removed here.
            if (EventsStack.ContainsKey(source))
            {
                source.ListChanged -= DataSource_ListChanged;
            }
        }

        protected override object GetDataByIndex(object dataSource, int index)
        {
            // Returns the DataRow behind the view row, which is the same kind of object that
            // binding stores as a node value.
            return ((DataView)dataSource)[index].Row;
        }

        protected override void BindDataSource()
        {
            if (TreeModel.BindingInfo.AutoGenerateColumns)
            {
                AutoGenerateColumns(SourceDataView, TreeModel.Nodes);
            }
            // Binding walks Table.Rows rather than the view, so the view's sort and row filter do
            // not shape the tree.
            BindDataCollection(SourceDataView.Table.Rows, TreeModel.Nodes);
        }

        protected override int GetIndexInSource(C1TreeNode node, int index)
        {
            // Converts a sibling's position in the node collection into that sibling's row index
            // in the table, for InsertNode and MoveNode.
            return SourceDataView.Table.Rows.IndexOf((System.Data.DataRow)node.ParentCollection[index].GetValue());
        }

        #region .Net data

        protected override void AddItem(object data)
        {
            EventsLook = true;
            // EventsLook is held around each table change so DataSource_ListChanged returns at
            // once for the event this change raises.
            SourceDataView.Table.Rows.Add((System.Data.DataRow)data);
            EventsLook = false;
        }

        protected override void InsertItem(object data, int newIndex)
        {
            EventsLook = true;
            SourceDataView.Table.Rows.InsertAt((System.Data.DataRow)data, newIndex);
            EventsLook = false;
        }

        protected override void RemoveItem(object data)
        {
            EventsLook = true;
            SourceDataView.Table.Rows.Remove((System.Data.DataRow)data);
            EventsLook = false;
        }

        protected override void ClearItem()
        {
            EventsLook = true;
            SourceDataView.Table.Rows.Clear();
            EventsLook = false;
        }

        protected override C1TreeNodeCollection GetParent(object value, object dataSource)
        {
            DataView sourceView = (DataView)dataSource;
            object parentKey = GetKeyValue(value, TreeModel.BindingInfo.ParentKeyField);
            // Searches the view for the row whose key equals the item's parent key and returns
            // that row's node children; an item with no such row goes to the top level.
            foreach (DataRowView item in sourceView)
            {
                object key = GetKeyValue(item.Row, TreeModel.BindingInfo.KeyField);
                if(parentKey.Equals(key))
                {
                    return TreeModel.GetNodeByValue(item.Row).Nodes;
                }
            }
            return TreeModel.Nodes;
        }

        protected override object GetKeyValue(object item, string parentKeyField)
        {
            System.Data.DataRow row = (System.Data.DataRow)item;
            // A missing column yields null instead of throwing.
            if (row.Table.Columns.Contains(parentKeyField))
            {
                return row[parentKeyField];
            }
            return null;
        }

        #endregion

        #region Override client-server methods.



        public override void BindDataSource(object dataSource, TreeModel treeModel)
        {
            // Example: a DataSet with a level-0 data member that names a table binds that table's
            // DefaultView. Without a data member, it falls back to the table named by the
            // constructor's dataMember. If neither table exists, the method returns without
            // binding.
            if (dataSource is BindingSource)
            {
                dataSource = ((BindingSource)dataSource).DataSource;
            }
            if (dataSource is System.Data.DataSet)
            {
                System.Data.DataSet dataSet = (System.Data.DataSet)dataSource;
                if (!string.IsNullOrEmpty(treeModel.GetDataMemberByLevel(0)))
                {
                    if (dataSet.Tables.Contains(treeModel.GetDataMemberByLevel(0)))
                    {
                        dataSource = dataSet.Tables[treeModel.GetDataMemberByLevel(0)].DefaultView;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (dataSet.Tables.Contains(_dataMember))
                {
                    dataSource = ((System.Data.DataSet)dataSource).Tables[_dataMember].DefaultView;
                }
                else
                {
                    return;
                }
            }
            else if (dataSource is System.Data.DataTable)
            {
                dataSource = ((System.Data.DataTable)dataSource).DefaultView;
            }
            base.BindDataSource(dataSource, treeModel);
            SourceDataView.Disposed += SourceDataView_Disposed;
        }

        public override void UnbindDataSource()
        {
            SourceDataView.Disposed -= SourceDataView_Disposed;
            base.UnbindDataSource();
        }

        void SourceDataView_Disposed(object sender, EventArgs e)
        {
            UnbindDataSource();
        }

        #endregion
    }
}
