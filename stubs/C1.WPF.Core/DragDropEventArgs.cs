// Stand-in for C1.WPF.Core's DragDropEventArgs.
using System;

namespace C1.WPF.Core
{
	public class DragDropEventArgs : EventArgs
	{
	}
}
