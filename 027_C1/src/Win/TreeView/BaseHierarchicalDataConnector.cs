/*
 * Fills a node collection from an enumerable data source: one node is added per item, and right
 * after each add the derived class binds that item's children under the new node.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.TreeView
{
	internal abstract class BaseHierarchicalDataConnector : BaseDataConnector
	{
		#region BaseDataConnector Members

        protected override void BindDataCollection(IEnumerable dataCollection, C1TreeNodeCollection nodes)
		{
			foreach (object item in dataCollection)
			{
                ChangeTreeLock = true;
                C1TreeNode node = nodes.Add(item);
                ChangeTreeLock = false;
				BindDataCollectionChilds(item, node);
			}
        }
		#endregion

        protected abstract void BindDataCollectionChilds(object item, C1TreeNode node);

	}
}
