/*
 * Keeps a hierarchical tree in step with data sources that raise ListChanged events. EventsStack
 * maps each subscribed source to the node whose children it supplies, and the root source is
 * stored with a null node. Derived classes subscribe a source through AddToEventStack and
 * unsubscribe it through UnbindFromEventStack. DataSource_ListChanged turns each list change into
 * the matching edit of the node collection that GetParent finds, and removing a node first drops
 * the subscriptions of its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace C1.Win.TreeView
{
    internal abstract class BaseHierarchicalEventsDataConnector : BaseHierarchicalDataConnector
    {
        protected Dictionary<object, C1TreeNode> EventsStack { get; private set; }

        public BaseHierarchicalEventsDataConnector()
            : base()
        {
            EventsStack = new Dictionary<object, C1TreeNode>(1);
        }

        #region BaseDataConnector Members

        public override void BindDataSource(object dataSource, TreeModel treeModel)
        {
            base.BindDataSource(dataSource, treeModel);
            // The root source is registered with a null node; GetParent answers it through
            // DataSource before it ever looks in EventsStack.
            AddToEventStack(null, dataSource);
        }

        public override void UnbindDataSource()
        {
            foreach (object source in EventsStack.Keys)
            {
                UnbindFromEventStack(source);
            }
            // Clearing after the loop, not inside it, avoids changing the dictionary while its
            // keys are being enumerated.
            EventsStack.Clear();
            base.UnbindDataSource();
        }

        #endregion

        protected abstract void AddToEventStack(C1TreeNode node, object dataSource);

        protected abstract void UnbindFromEventStack(object dataSource);

        protected abstract object GetDataByIndex(object dataSource, int index);

        protected void RemoveAllFromEventStack(C1TreeNode node)
        {
            if (EventsStack.ContainsValue(node))
            {
                // Reverse lookup by value finds the source whose list feeds this node, so its
                // handler is detached before the node goes.
                object key = EventsStack.FirstOrDefault(x => x.Value == node).Key;
                UnbindFromEventStack(key);
                EventsStack.Remove(key);
            }
            // Recurses so that sources feeding any descendant are released as well.
            foreach (C1TreeNode child in node.Nodes)
            {
                RemoveAllFromEventStack(child);
            }
        }

        /// <summary>
        /// Gets the node collection that holds the items of the given data source.
        /// </summary>
        protected C1TreeNodeCollection GetParent(object dataSource)
        {
            // Example: the root source yields TreeModel.Nodes, a source registered for node N
            // yields N.Nodes, and any other source yields null.
            if (DataSource.Equals(dataSource))
            {
                return TreeModel.Nodes;
            }
            if (EventsStack.ContainsKey(dataSource))
            {
                return EventsStack[dataSource].Nodes;
            }
            return null;
        }

        protected void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (EventsLook) return;
            object dataSource = sender;
            C1TreeNodeCollection parent;
            C1TreeNode node, main_node;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    parent = GetParent(dataSource);
                    ChangeTreeLock = true;
                    // The node goes in at the same index as the new item, so node order matches
                    // list order; its children are bound only after the lock is released.
                    node = new C1TreeNode(GetDataByIndex(dataSource, e.NewIndex));
                    parent.Insert(e.NewIndex, node);
                    ChangeTreeLock = false;
                    BindDataCollectionChilds(GetDataByIndex(dataSource, e.NewIndex), node);
                    break;
                case ListChangedType.ItemChanged:
                    main_node = TreeModel.GetNodeByValue(GetDataByIndex(dataSource, e.NewIndex));
                    if (main_node == null)
                    {
                        return;
                    }
                    TreeModel.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.NodeChanged, Node = main_node });
                    break;
                case ListChangedType.ItemDeleted:
                    parent = GetParent(dataSource);
                    // The removed subtree's subscriptions are dropped while the node can still be
                    // reached by its index.
                    RemoveAllFromEventStack(parent[e.NewIndex]);
                    parent.RemoveAt(e.NewIndex);
                    break;
                case ListChangedType.ItemMoved:
                    parent = GetParent(dataSource);
                    parent.Move(e.OldIndex, e.NewIndex);
                    break;
                case ListChangedType.Reset:
                    // Reset drops every subscription, re-registers the root, clears the nodes and
                    // binds again, all inside one BeginUpdate/EndUpdate pair.
                    TreeModel.BeginUpdate();
                    ChangeTreeLock = true;
                    foreach (object key in EventsStack.Keys)
                    {
                        UnbindFromEventStack(key);
                    }
                    EventsStack.Clear();
                    AddToEventStack(null, DataSource);
                    TreeModel.Nodes.Clear();
                    ChangeTreeLock = false;
                    BindDataSource();
                    TreeModel.EndUpdate();
                    break;
            }
        }

    }
}
