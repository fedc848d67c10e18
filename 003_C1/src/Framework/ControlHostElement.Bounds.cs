using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	public partial class ControlHostElement
	{
		/// <summary>
		/// Makes the hosted control a child of the host control and places it over this element's
		/// content area; the control is hidden while the element is hidden or clipped away.
		/// </summary>
		public virtual void UpdateControlBounds()
		{
			Control host = HostPanel ?? HostControl;
			if (_control == null || host == null)
				return;
			if (_control.Parent != host)
				host.Controls.Add(_control);

			// The view gives bounds in its client coordinates, with the scroll position applied.
			var view = HostControl as IView;
			Rectangle r = view != null ? view.GetBounds(this, true, false) : GetBounds(null, true, false);
			Rectangle rc = view != null ? view.GetBounds(this, true, true) : GetBounds(null, true, true);
			if (r != _lastBoundsNotClipped || rc != _lastBoundsClipped)
			{
				_lastBoundsNotClipped = r;
				_lastBoundsClipped = rc;
				_control.Bounds = r;
			}

			bool visible = IsVisible && rc.Width > 0 && rc.Height > 0;
			if (_control.Visible != visible)
			{
				// A control that is hidden while it has the focus gives it back to the host.
				if (!visible && _control.ContainsFocus)
				{
					_hiddenFocus = true;
					host.Focus();
				}
				_control.Visible = visible;
			}
		}
	}
}
