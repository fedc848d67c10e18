using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Fills the nodes of a <see cref="TreeModel"/> from a data source and writes node changes back
	/// to it.
	/// </summary>
	internal abstract class BaseDataConnector
	{
		/// <summary>
		/// Gets the bound data source.
		/// </summary>
		public object DataSource { get; private set; }

		/// <summary>
		/// Gets the tree model the nodes are filled in.
		/// </summary>
		public TreeModel TreeModel { get; private set; }

		/// <summary>
		/// Set while the tree edits the source itself, so the source's change events are not
		/// copied back into the tree.
		/// </summary>
		public bool EventsLook { get; set; }

		/// <summary>
		/// Set while the connector itself adds nodes, so the tree does not write them back to the
		/// source.
		/// </summary>
		protected bool ChangeTreeLock { get; set; }

		/// <summary>
		/// Binds the data source and fills the model's nodes from it.
		/// </summary>
		public virtual void BindDataSource(object dataSource, TreeModel treeModel)
		{
			DataSource = dataSource;
			TreeModel = treeModel;
			BindDataSource();
		}

		/// <summary>
		/// Releases the data source.
		/// </summary>
		public virtual void UnbindDataSource()
		{
			DataSource = null;
		}

		/// <summary>
		/// Fills the model's nodes from the bound data source.
		/// </summary>
		protected abstract void BindDataSource();

		protected abstract void BindDataCollection(IEnumerable dataCollection, C1TreeNodeCollection nodes);

		/// <summary>
		/// Gets the value of a field of a data item, or null when the item has no such field.
		/// </summary>
		protected virtual object GetKeyValue(object item, string field)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(item)[field];
			return property?.GetValue(item);
		}

		public abstract void AddNode(C1TreeNode node);

		public abstract void InsertNode(C1TreeNode node, int newIndex);

		public abstract void RemoveNode(C1TreeNode node, C1TreeNode parent);

		public abstract void ClearNodes(C1TreeNode parent, C1TreeNode[] nodeChilds);

		public abstract void MoveNode(C1TreeNode node, int oldIndex, int newIndex);
	}
}
