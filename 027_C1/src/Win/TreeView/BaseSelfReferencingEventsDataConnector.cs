/*
 * Adds change tracking to the self-referencing tree: it subscribes to the data source when bound,
 * then patches or rebuilds the tree as ListChanged events arrive. Derived classes supply
 * subscription, item lookup by index and GetParent, which uses an item's parent key to find the
 * node collection the item belongs in. Additions, moves and edits are applied in place, while
 * deletions and resets clear the tree and bind it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.TreeView
{
    internal abstract class BaseSelfReferencingEventsDataConnector : BaseSelfReferencingDataConnector
	{
        private Dictionary<object, C1TreeNode> _eventsStack;

		#region Dataset connector
		protected Dictionary<object, C1TreeNode> EventsStack
		{
			get { return _eventsStack; }
		}

		#endregion

        public BaseSelfReferencingEventsDataConnector()
            : base()
        {
            this._eventsStack = new Dictionary<object, C1TreeNode>(1);
        }

        protected abstract void AddToEventStack(C1TreeNode node, object dataSource);

        protected abstract void UnbindFromEventStack(object dataSource);

        protected abstract object GetDataByIndex(object dataSource, int index);

        protected abstract C1TreeNodeCollection GetParent(object value, object dataSource);

        #region BaseDataConnector Members

        public override void BindDataSource(object dataSource, TreeModel treeModel)
        {
            base.BindDataSource(dataSource, treeModel);
            AddToEventStack(null, dataSource);
        }

        public override void UnbindDataSource()
        {
            foreach (object source in _eventsStack.Keys)
            {
                UnbindFromEventStack(source);
            }
            base.UnbindDataSource();
        }

        protected void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (EventsLook) return;
            object dataSource = sender;
            C1TreeNodeCollection parent;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    parent = GetParent(GetDataByIndex(dataSource, e.NewIndex), dataSource);
                    // The new item is appended to its parent's children rather than inserted at
                    // NewIndex.
                    parent.Add(GetDataByIndex(dataSource, e.NewIndex));
                    break;
                case ListChangedType.ItemChanged:
                    C1TreeNode main_node = TreeModel.GetNodeByValue(GetDataByIndex(dataSource, e.NewIndex));
                    if (main_node == null)
                    {
                        return;
                    }
                    TreeModel.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.NodeChanged, Node = main_node });
                    break;
                case ListChangedType.ItemDeleted:
                    // A deletion clears the tree with the lock set and binds the source again from
                    // scratch.
                    ChangeTreeLock = true;
                    TreeModel.Nodes.Clear();
                    ChangeTreeLock = false;
                    BindDataSource();
                    break;
                case ListChangedType.ItemMoved:
                    parent = GetParent(GetDataByIndex(dataSource, e.NewIndex), dataSource);
                    // The moved item now sits at NewIndex; its node is found by value, and its
                    // position among its siblings is kept in temp.
                    C1TreeNode node = TreeModel.GetNodeByValue(GetDataByIndex(dataSource, e.NewIndex));
                    int position, temp;
                    position = temp = parent.IndexOf(node);
                    // Moving up scans back from the node for the sibling that holds the item now
                    // at OldIndex, then moves the node there, clamped to 0. Example: node at 4 and
                    // a match at 1 give Move(4, 1); no match leaves position at -1, which gives
                    // Move(4, 0).
                    if (e.OldIndex > e.NewIndex)
                    {
                        position--;
                        for (object oldItem = GetDataByIndex(dataSource, e.OldIndex); position >= 0 && parent[position].GetValue() != oldItem; position--)
                        {
                        }
                        parent.Move(temp, Math.Max(position, 0));
                    }
                    // Moving down mirrors this, scanning forward and clamping to the last index.
                    if (e.OldIndex < e.NewIndex)
                    {
                        position++;
                        for (object oldItem = GetDataByIndex(dataSource, e.OldIndex); position < parent.Count && parent[position].GetValue() != oldItem; position++)
                        {
                        }
                        parent.Move(temp, Math.Min(position, parent.Count - 1));
                    }
                    break;
                case ListChangedType.Reset:
                    // Reset, like a deletion, clears the tree and rebinds everything.
                    ChangeTreeLock = true;
                    TreeModel.Nodes.Clear();
                    ChangeTreeLock = false;
                    BindDataSource();
                    break;
            }
        }

        #endregion

    }
}
