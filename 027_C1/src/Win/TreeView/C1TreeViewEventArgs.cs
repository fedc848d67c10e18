using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Provides data for <see cref="C1TreeView"/> events that do not involve changes to <see cref="C1TreeNode"/> instances.
	/// </summary>
	public class C1TreeViewEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the <see cref="C1TreeNode"/> associated with the event.
		/// </summary>
		public C1TreeNode Node { get; internal set; }
	}

	/// <summary>
	/// Provides data for <see cref="C1TreeView"/> events that can be canceled and do not involve changes to <see cref="C1TreeNode"/> instances.
	/// </summary>
	public class C1TreeViewCancelEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Gets the <see cref="C1TreeNode"/> associated with the event.
		/// </summary>
		public C1TreeNode Node { get; internal set; }
	}

	/// <summary>
	/// Provides data for the <see cref="C1TreeView.NodeStylesEventAppended"/>  event.
	/// </summary>
	public class C1TreeViewNodeStylesEventArgs : C1TreeViewEventArgs
	{
		/// <summary>
		/// Holds styles for node cells associated with the event. 
		/// </summary>
		public TreeNodeCellStyles NodeStyles { get; internal set; }
	}

	/// <summary>
	/// Provides data for <see cref="C1TreeView"/> events that do not involve changes to node cells.
	/// </summary>
	public class C1TreeViewNodeCellEventArgs : C1TreeViewEventArgs
	{
		/// <summary>
		/// Gets the index of cell associated with the event.
		/// </summary>
		public int ColumnIndex { get; internal set; }
	}

	/// <summary>
	/// Provides data for the events that occur when mouse cursor is over column.
	/// </summary>
	public class C1TreeViewColumnMouseEventArgs : MouseEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1TreeViewColumnMouseEventArgs"/> class.
		/// </summary>
		/// <param name="button">One of the <see cref="MouseButtons"/> values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times a mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels.</param>
		/// <param name="delta">A signed count of the number of detents the mouse wheel has rotated.</param>
		/// <param name="columnIndex">The index of the column.</param>
		public C1TreeViewColumnMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, int columnIndex) : base(button, clicks, x, y, delta) 
		{
			// ColumnIndex is fixed at construction and cannot be changed by handlers, unlike the
			// mouse data from the base class.
			ColumnIndex = columnIndex;
		}

		/// <summary>
		/// Gets the index of the column.
		/// </summary>
		public int ColumnIndex { get; }
	}

	/// <summary>
	/// Provides data for the events that can be canceled and do not involve changes to node cells. Handling such events allows you to set values appropriately.
	/// </summary>
	public class C1TreeViewNodeCellCancelEventArgs : C1TreeViewCancelEventArgs
	{
		/// <summary>
		/// Gets the node cell index associated with the event.
		/// </summary>
		public int ColumnIndex { get; internal set; }
	}

	/// <summary>
	/// Provides data for the <see cref="C1TreeView.ShowingNodeToolTip"/> event.
	/// </summary>
	public class C1TreeViewToolTipTextEventArgs : C1TreeViewCancelEventArgs
	{
		/// <summary>
		/// Gets the node cell index associated with the event.
		/// </summary>
		public int ColumnIndex { get; internal set; }

		/// <summary>
		/// Gets or sets the text that is displayed by the tooltip associated with the node cell at the current mouse position.
		/// </summary>
		public string ToolTipText { get; set; }

	}


	/// <summary>
	/// Provides data for the <see cref="C1TreeView.NodeCellStylesEventAppended"/>  event.
	/// </summary>
	public class C1TreeViewNodeCellStylesEventArgs : C1TreeViewNodeCellEventArgs
	{
		/// <summary>
		/// Gets or sets styles for node cell associated with the event.
		/// </summary>
		public TreeNodeCellStyles NodeCellStyles { get; internal set; }
	}

	/// <summary>
	/// Provides data for the <see cref="C1TreeView.ItemDrag"/> event.
	/// </summary>
	public class C1TreeViewItemDragEventArgs : C1TreeViewEventArgs
	{
		/// <summary>
		/// Gets the nodes that is being dragged.
		/// </summary>
		public C1TreeNode[] Nodes { get; internal set; }

		/// <summary>
		/// Gets a value that describes the node being dragged.
		/// </summary>
		public IDataObject DraggedData { get; internal set; }
	}

	/// <summary>
	/// Provides data for the <see cref="C1TreeView.CheckedChanged"/> and 
	/// <see cref="C1TreeView.PreCheckedChanged"/> events.
	/// </summary>
	public class C1TreeViewCheckBoxEventArgs : HandledEventArgs
	{
		/// <summary>
		/// Gets the <see cref="C1TreeNode"/> associated with the event.
		/// </summary>
		public C1TreeNode Node { get; internal set; }
	}
}
