/*
 * Builds and edits a tree from a flat list in which each item names its parent by key.
 * BindDataCollection adds as roots the items whose parent key matches no item's key.
 * BindDataCollectionChilds then walks down level by level, adding under each node the items whose
 * parent key equals that node's key. AutoGenerateColumns creates columns from the item properties.
 * The node overrides translate tree edits into the abstract AddItem, InsertItem, RemoveItem and
 * ClearItem calls on the source.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.TreeView
{
    internal abstract class BaseSelfReferencingDataConnector : BaseDataConnector
    {
        protected override void BindDataCollection(IEnumerable dataCollection, C1TreeNodeCollection nodes)
        {
            foreach (object item in dataCollection)
            {
                // Example: with A (id 1, parent 0) and B (id 2, parent 1), no item has id 0, so A
                // becomes a root, while B's parent is found and B is left for the child pass.
                // Every item is compared with every other item.
                bool parentVisible = false;
                object parentId = GetKeyValue(item, ParentKeyField);
                foreach (object other in dataCollection)
                {
                    object id = GetKeyValue(other, KeyField);
                    if (parentId.Equals(id))
                    {
                        parentVisible = true;
                    }
                }
                if(!parentVisible)
                {
                    ChangeTreeLock = true;
                    nodes.Add(item);
                    ChangeTreeLock = false;
                }
            }
            if (nodes.Count > 0)
            {
                BindDataCollectionChilds(dataCollection, nodes);
            }
        }

        PropertyDescriptorCollection GetProperties(object data, string dataMember)
        {
            if (data is ITypedList)
            {
                // An ITypedList source describes its own item properties, and a generic collection
                // is described by its first type argument.
                return ((ITypedList)data).GetItemProperties(null);
            }
            if (data.GetType().IsGenericType)
            {
                return TypeDescriptor.GetProperties(data.GetType().GetGenericArguments()[0]);
            }
            return TypeDescriptor.GetProperties(data.GetType().GetProperty(dataMember));
        }

        int GetIndexByPropertyName(PropertyDescriptor descr, int level)
        {
            for (int i = 0; i < TreeModel.Columns.Count; i++)
            {
                // Matches a column by the field it shows at the given level, and returns -1 when
                // no column does.
                if (TreeModel.Columns[i].GetDisplayFieldByLevel(level) == descr.Name)
                {
                    return i;
                }
            }
            return -1;
        }

        void BindDataCollectionChilds(IEnumerable dataCollection, C1TreeNodeCollection nodes)
        {
            foreach (C1TreeNode node in nodes)
            {
                // Each node's key is compared with every item's parent key, and the pass then
                // recurses into the nodes that gained children.
                var id =  GetKeyValue(node.GetValue(), KeyField);
                foreach (object item in dataCollection)
                {
                    if (GetKeyValue(item, ParentKeyField).Equals(id))
                    {
                        ChangeTreeLock = true;
                        node.Nodes.Add(item);
                        ChangeTreeLock = false;
                    }
                }
                if (node.HasChildren)
                {
                    BindDataCollectionChilds(dataCollection, node.Nodes);
                }            
            }    
        }

        protected string ParentKeyField { get { return TreeModel.BindingInfo.ParentKeyField; } }

        protected string KeyField { get { return TreeModel.BindingInfo.KeyField; } }
        protected void AutoGenerateColumns(IEnumerable dataCollection, C1TreeNodeCollection nodes)
        {
            // The level is 0 for the top collection and one more than the owning node's level
            // otherwise.
            int level = nodes.Parent == null ? 0 : nodes.Parent.Level + 1;
            PropertyDescriptorCollection properties = GetProperties(dataCollection, TreeModel.GetDataMemberByLevel(level));
            foreach (PropertyDescriptor item in properties)
            {
                // At level 0, each property without a matching column gets a new column that
                // displays it. At deeper levels, the property is appended as a backslash-separated
                // path to the column that shows the same-named field one level up, unless that
                // column already has a field for this level.
                if (level == 0)
                {
                    if (GetIndexByPropertyName(item, level) == -1)
                    {
                        C1TreeColumn column = new C1TreeColumn(item.Name, item.DisplayName);
                        column.DisplayFieldName = item.Name;
                        TreeModel.Columns.Add(column);
                    }
                }
                else
                {
                    int index = GetIndexByPropertyName(item, level - 1);
                    if (string.IsNullOrEmpty(TreeModel.Columns[index].GetDisplayFieldByLevel(level)))
                    {
                        TreeModel.Columns[index].DisplayFieldName += string.Format("\\{0}", item.Name);
                    }
                }
            }
        }

        #region .Net Data

        public override void AddNode(C1TreeNode node)
        {
            // AddNode and ClearNodes return at once while ChangeTreeLock is set, and the binding
            // code above sets that lock around each node it adds itself.
            if (ChangeTreeLock) return;
            object newItem = node.GetValue();
            AddItem(newItem);
            // add new nodes(it's children)
            foreach(C1TreeNode item in node.Nodes)
            {
                // Children are pushed to the source after their parent, recursively.
                AddNode(item);
            }
        }

        public override void InsertNode(C1TreeNode node, int newIndex)
        {
            object newItem = node.GetValue();
            // The source position is taken from a neighbouring sibling. Example: newIndex 3 looks
            // up the source index of sibling 2 and inserts just after it. newIndex 0 uses the
            // sibling now at 1 and inserts before it. A node with no siblings is appended.
            if (newIndex > 0)
            {
                int index = GetIndexInSource(node, newIndex - 1);
                InsertItem(newItem, index + 1);
            }
            else
            {
                if (node.ParentCollection.Count > 1)
                {
                    int index = GetIndexInSource(node, 1);
                    InsertItem(newItem, index);
                }
                else
                {
                    AddItem(newItem);
                }
            }
            // add new nodes(it's children)
            foreach(C1TreeNode item in node.Nodes)
            {
                AddNode(item);
            }
        }

        public override void RemoveNode(C1TreeNode node, C1TreeNode parent)
        {
            object oldItem = node.GetValue();
            RemoveItem(oldItem);
            for(int i=0; i < node.Nodes.Count; i++)
            {
                RemoveNode(node.Nodes[i], node);
            }
        }

        public override void ClearNodes(C1TreeNode parent, C1TreeNode[] nodeChilds)
        {
            if (ChangeTreeLock) return;
            // A null parent means the whole top level is being cleared, so the source is emptied
            // in one call; otherwise only the listed children are removed.
            if (parent == null)
            {
                ClearItem();
            }
            else
            {
                foreach(C1TreeNode node in nodeChilds)
                {
                    RemoveNode(node, null);
                }
            }
        }

        public override void MoveNode(C1TreeNode node, int oldIndex, int newIndex)
        {
            object oldItem = node.GetValue();
            // A move is a remove followed by a reinsert, using the same sibling-based position
            // rule as InsertNode.
            RemoveItem(oldItem);
            if (newIndex > 0)
            {
                int index = GetIndexInSource(node, newIndex - 1);
                InsertItem(oldItem, index + 1);
            }
            else
            {
                if (node.ParentCollection.Count > 1)
                {
                    int index = GetIndexInSource(node, 1);
                    InsertItem(oldItem, index);
                }
                else
                {
                    AddItem(oldItem);
                }
            }
        }

        protected abstract void AddItem(object data);

        protected abstract void InsertItem(object data, int newIndex);

        protected abstract void RemoveItem(object data);

        protected abstract void ClearItem();

        protected abstract int GetIndexInSource(C1TreeNode node, int index);

        #endregion
	}
}
