/*
 * Carries the data for a cancelable tooltip popup: the form, the control, the text and a location.
 * The mouse position is captured at construction, so a location equal to the auto-location marker
 * reports where the cursor was at that moment.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.SuperTooltip
{
	public class PopupEventArgs : CancelEventArgs
	{
		private Form _form;
		private Control _control;
		private Point _location;
		private Point _mousePosition;
		private string _text;

		public PopupEventArgs(Form form, Control control, Point location, string text)
		{
			_form = form;
			_control = control;
			_location = location;
			_mousePosition = Control.MousePosition;
			_text = text;
		}

		public Form Form
		{
			get { return _form; }
		}

		public Control Control
		{
			get { return _control; }
		}

		public ToolStripItem ToolStripItem
		{
			get { return C1SuperTooltipBase.GetToolStripItem(_control); }
		}

		public Point Location
		{
			get
			{
				return (_location == C1SuperTooltipBase.POINT_AUTOLOCATION)
					? _mousePosition
					: _location;
			}
			set
			{
				_location = value;
			}
		}

		/// <summary>
		/// Returns the stored location without resolving it, so callers can still tell that
		/// auto-location was requested.
		/// </summary>
		internal Point GetLocation()
		{
			return _location;
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
