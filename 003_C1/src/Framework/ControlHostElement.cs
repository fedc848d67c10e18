using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Hosts a Control within the bounds of an Element.
	/// </summary>
	public partial class ControlHostElement : Element, IControlHostElement
	{
		Control _control;
		Rectangle _lastBoundsNotClipped;
		Rectangle _lastBoundsClipped;
		bool _hiddenFocus;
		bool _settingFont;


		/// <summary>
		/// Initializes a new instance of the <see cref="ControlHostElement"/> class.
		/// </summary>
		/// <param name="style">The style used to paint this element's borders and background.</param>
		/// <param name="hostedControl">The control to host.</param>
		public ControlHostElement(Style style, Control hostedControl)
			: base(style)
		{
			// Routing through the Control setter tags the control and hooks its events even when
			// it is passed to the constructor.
			Control = hostedControl;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlHostElement"/> class.
		/// </summary>
		/// <param name="style">The style used to paint this element's borders and background.</param>
		public ControlHostElement(Style style)
			: this(style, null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlHostElement"/> class.
		/// </summary>
		/// <param name="hostedControl">The control to host.</param>
		public ControlHostElement(Control hostedControl)
			: this(null, hostedControl)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlHostElement"/> class.
		/// </summary>
		public ControlHostElement()
			: this(null, null)
		{
		}

		/// <summary>
		/// Return the hosted control.
		/// </summary>
		protected internal override Control HostedControl 
		{
			get 
			{ 
				return _control; 
			}
		}
		
		/// <summary>
		/// Gets or sets the control hosted by this element.
		/// </summary>
		public Control Control
		{
			get
			{
				return _control;
			}
			set
			{
				// Assigning the same control again is a no-op, so handlers are never attached
				// twice.
				if (value != _control)
				{
					//
					// remove tag and event handlers from current control
					//
					if (_control != null)
					{
						// The old control is untagged and unhooked before the swap so it stops
						// forwarding focus, mouse and text events to this element.
						_control.Tag = null;
						_control.Enter -= new EventHandler(_ctlGotFocus);
						_control.Leave -= new EventHandler(_ctlLostFocus);
						_control.MouseEnter -= new EventHandler(_ctlMouseEnter);
						_control.MouseLeave -= new EventHandler(_ctlMouseLeave);
						_control.Click -= new EventHandler(_ctlClick);
						_control.DoubleClick -= new EventHandler(_ctlDoubleClick);
						_control.TextChanged -= new EventHandler(_ctl_TextChanged);
					}

					//
					// set new control
					//
					_control = value;

					//
					// tag and attach event handlers
					//
					if (_control != null)
					{
						// Tag points back to this element so code holding only the control can
						// find its host.
						_control.Tag = this;
						_control.Enter += new EventHandler(_ctlGotFocus);
						_control.Leave += new EventHandler(_ctlLostFocus);
						_control.MouseEnter += new EventHandler(_ctlMouseEnter);
						_control.MouseLeave += new EventHandler(_ctlMouseLeave);
						_control.Click += new EventHandler(_ctlClick);
						_control.DoubleClick += new EventHandler(_ctlDoubleClick);
						_control.TextChanged += new EventHandler(_ctl_TextChanged);

						// Clearing the cached bounds makes the next bounds update treat the new
						// control as never placed.
						_lastBoundsNotClipped = Rectangle.Empty;
						_hiddenFocus = false;

						// With AutoSize the element takes the control's size plus this element's
						// style borders and padding, e.g. a 100x20 control with 2-pixel borders
						// gives 104x24.
						if (AutoSize)
						{
							var r = ContentBounds;
							r.Size = _control.Size;
							r = RenderStyle.Inflate(r);
							SetSize(r.Size);
						}
					}
				}
			}
		}

		/// <summary>
		/// Apply rendering related properties (such as ForeColor, Font, etc)
		/// from this element's RenderStyle to the hosted Control.
		/// </summary>
		public virtual void ApplyStyle()
		{
			if (Control != null)
			{
				Control.Enabled = IsEnabled;
				// Alpha is forced to 255 on both colors, so a translucent style color is passed to
				// the control as its opaque equivalent.
				Control.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
				Control.BackColor = Color.FromArgb(255, GetBackColor(this));
				// The flag guards against re-entry while the control's Font is being assigned.
				if (!SettingFont)
				{
					SettingFont = true;
					Control.Font = GetFont(this);
					SettingFont = false;
				}
			}
		}
		/// <summary>
		/// Gets the host panel responsible for clipping this element's hosted control.
		/// </summary>
		/// <remarks>
		/// The value of this property is supposed to be application-independent, so
		/// applications don't have to deal with changes in panel structure.
		/// </remarks>
		protected virtual Control HostPanel
		{
			get { return null; }
		}
		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public virtual void OnTextChanged(EventArgs e)
		{
		}
		internal bool HiddenFocus
		{
			get { return _hiddenFocus; }
			set { _hiddenFocus = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public bool SettingFont
		{
			get { return _settingFont; }
			set { _settingFont = value; }
		}

		/// <summary>
		/// Renders the element contents into a graphics object.
		/// </summary>
		/// <param name="g">Graphics object used to render.</param>
		/// <param name="r">Bounds used to render.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			// Style and bounds are pushed to the control before the element paints its own border
			// and background.
			ApplyStyle();
			UpdateControlBounds();
			base.Render(g, r);		
		}
		/// <summary>
		/// Raises the GotFocus event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// The element stays hot while it has no control, or while focus is somewhere inside
			// the hosted control.
			IsHot = (Control == null || Control.ContainsFocus);
		}
		/// <summary>
		/// Raises the LostFocus event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Losing focus keeps the element hot only if the hosted control still holds focus.
			IsHot = (Control != null && Control.ContainsFocus);
		}
		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			IsHot = (Control != null && Control.ContainsFocus);
		}

		private void _ctlGotFocus(object sender, EventArgs e)
		{
			// When the hosted control gets focus first, the element is focused so its own focus
			// state follows; otherwise the focus event is just raised.
			if (!ContainsFocus)
			{
				Focus();
			}
			else
			{
				OnGotFocus(e);
			}
		}
		private void _ctlLostFocus(object sender, EventArgs e)
		{
			OnLostFocus(e);
		}
		private void _ctlMouseEnter(object sender, EventArgs e)
		{
			CheckHover();
		}
		private void _ctlMouseLeave(object sender, EventArgs e)
		{
			CheckHover();
		}
		private void _ctlClick(object sender, EventArgs e)
		{
			OnClick(e);
		}
		private void _ctlDoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}
		private void _ctl_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}
		private void CheckHover()
		{
			// Hover is checked by the hosting view, since mouse enter and leave on the control are
			// not this element's own mouse events.
			var c = HostControl as IView;
			if (c != null)
			{
				c.CheckHover();
			}
		}
	}
}
