// Stand-in for C1.WPF.Core's drag-and-drop event data: the element dragged and the target it is over.
using System;
using System.Windows;
using System.Windows.Input;

namespace C1.WPF.Core
{
	public delegate void DragDropEventHandler(object source, DragDropEventArgs e);

	public enum DragDropEffect
	{
		None,
		Move,
		Copy
	}

	public class DragDropEventArgs : EventArgs
	{
		readonly MouseEventArgs _mouse;

		public DragDropEventArgs(UIElement dragSource, UIElement dropTarget, MouseEventArgs mouse)
		{
			DragSource = dragSource;
			DropTarget = dropTarget;
			_mouse = mouse;
		}

		public UIElement DragSource { get; private set; }
		public UIElement DropTarget { get; private set; }

		public Point GetPosition(IInputElement relativeTo)
		{
			return _mouse.GetPosition(relativeTo);
		}
	}
}
