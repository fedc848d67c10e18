// Stand-in for C1.WPF.Core's C1DragDropManager: drags registered sources with the mouse onto registered targets.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.Core
{
	/// <summary>
	/// A left-button press on a drag source starts a drag (the mouse is captured); moving over a drop target raises DragEnter
	/// and leaving it DragLeave; releasing over a target raises DragDrop.
	/// </summary>
	public class C1DragDropManager
	{
		readonly List<UIElement> _targets = new List<UIElement>();
		UIElement _source, _over;

		public C1DragDropManager()
		{
			Canvas = new Canvas();
		}

		/// <summary>Gets the surface whose cursor and mouse moves follow a drag.</summary>
		public Canvas Canvas { get; private set; }

		public bool AutoScroll { get; set; }

		public event DragDropEventHandler DragEnter;
		public event DragDropEventHandler DragLeave;
		public event DragDropEventHandler DragDrop;

		public void RegisterDropTarget(UIElement target, bool register)
		{
			if (register)
				_targets.Add(target);
			else
				_targets.Remove(target);
		}

		public void RegisterDragSource(UIElement source, DragDropEffect effect, ModifierKeys modifiers, bool showDragOver)
		{
			source.MouseLeftButtonDown += (s, e) =>
			{
				_source = source;
				source.CaptureMouse();
			};
			source.MouseMove += (s, e) =>
			{
				if (_source != source)
					return;
				var target = TargetAt(e);
				if (target == _over)
					return;
				if (_over != null && DragLeave != null)
					DragLeave(this, new DragDropEventArgs(source, _over, e));
				_over = target;
				if (_over != null && DragEnter != null)
					DragEnter(this, new DragDropEventArgs(source, _over, e));
			};
			source.MouseLeftButtonUp += (s, e) =>
			{
				if (_source != source)
					return;
				source.ReleaseMouseCapture();
				var target = TargetAt(e);
				_source = _over = null;
				if (target != null && DragDrop != null)
					DragDrop(this, new DragDropEventArgs(source, target, e));
			};
		}

		UIElement TargetAt(MouseEventArgs e)
		{
			foreach (var target in _targets)
			{
				var p = e.GetPosition(target);
				if (p.X >= 0 && p.Y >= 0 && p.X < target.RenderSize.Width && p.Y < target.RenderSize.Height)
					return target;
			}
			return null;
		}
	}
}
