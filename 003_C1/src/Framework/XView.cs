using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using C1.Win.Localization;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace C1.Framework
{
	/// <summary>
	/// Defines a <see cref="ScrollableControl"/> that layouts and renders
	/// a tree of <see cref="Element"/> objects.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class XView : ScrollableControl, IView
	{
		private HostedElement _eHosted = null;      // host element (root element of content elements tree)

		private Element _eFocus;                    // element with focus
		private Element _eCapture;                  // element with mouse capture
		private Element _eEnter;                    // element under the mouse, generating cursor
		private Element _eHover;                    // element under the mouse
		private bool    _mouseEntered;              // whether mouse cursor has entered the control

		private bool _handleElementFocus;           // allow elements to get focus
		private AutoSizeElement _autoSize;          // how to update the content element bounds when the control is resized 
		private bool _showFocus;                    // whether we should render focus rectangle
		private SmoothingMode _smoothingMode;
		private System.Drawing.Text.TextRenderingHint _textRenderingHint;
		private long _lastFaultTick;                // tick when the element focus was last denied by validation
		private int _updating = 0;                   // nested update count

		// ToolTip support
		private C1.Win.SuperTooltip.C1SuperTooltipBase _toolTipInt;
		private C1.Win.SuperTooltip.C1SuperTooltipBase _toolTipExt;
		private bool _showTooltips = false;

		private bool _inValidate;

		/// <summary>
		/// Initializes a new instance of the <see cref="XView"/> class.
		/// </summary>
		public XView()
		{
			_eHosted = new HostedElement(this);
			ShowFocusRectangle = true;
		}

		/// <summary>
		/// Gets or sets the root element of the element tree rendered by this
		/// instance of the <see cref="XView"/> class.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element Element
		{
			get
			{
				return (_eHosted != null) ? _eHosted.Element : null;
			}
			set
			{
				if (_eHosted.Element != value)
				{
					// A width of -1 on the host is set before the new element is attached.
					_eHosted.Width = -1;
					_eHosted.Element = value;

					// The hot state is cleared on the old hover element, so it does not stay
					// highlighted once it is detached.
					if (_eHover != null && _eHover.IsHot)
					{
						_eHover.IsHot = false;
					}

					// All element references are cleared without events, so none of them points
					// into the old tree.
					_eCapture = null;
					_eEnter = null;
					_eHover = null;
					_eFocus = null;

					if (value != null)
					{
						UpdateElementBounds();
						value.RescaleConstantsForDpi(this.GetDeviceDpi());
						UpdateCursor();
						ScrollPosition = Point.Empty;
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets how to update the content element bounds when the control is resized.
		/// </summary>
		[DefaultValue(AutoSizeElement.None)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AutoSizeElement AutoSizeElement
		{
			get { return _autoSize; }
			set
			{
				if (_autoSize != value)
				{
					_autoSize = value;
					UpdateElementBounds();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a rectangle should be rendered
		/// around the <see cref="Element"/> with focus.
		/// </summary>
		[DefaultValue(true)]
		internal bool ShowFocusRectangle
		{
			get { return _showFocus; }
			set
			{
				if (_showFocus != value)
				{
					_showFocus = value;

					if (_eFocus != null)
					{
						Invalidate(_eFocus);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the rendering quality of this <see cref="XView"/>.
		/// </summary>
		[DefaultValue(SmoothingMode.Default)]
		protected SmoothingMode SmoothingMode
		{
			get { return _smoothingMode; }
			set { _smoothingMode = value; }
		}

		/// <summary>
		/// Gets or sets the rendering quality of text for this <see cref="XView"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public System.Drawing.Text.TextRenderingHint TextRenderingHint
		{
			get { return _textRenderingHint; }
			set { _textRenderingHint = value; }
		}

		/// <summary>
		/// Creates the <see cref="T:System.Drawing.Graphics"></see> for this control.
		/// </summary>
		/// <returns>
		/// The <see cref="T:System.Drawing.Graphics"></see> for this control.
		/// </returns>
		public new Graphics CreateGraphics()
		{
			Graphics g = base.CreateGraphics();
			g.SmoothingMode = SmoothingMode;
			g.TextRenderingHint = TextRenderingHint;
			return g;
		}

		/// <summary>
		/// Invalidates only the specified elements area of the control, if not dirty,
		/// or invalidates the entire control.
		/// </summary>
		/// <param name="e"><see cref="Element"/> whose area is to be invalidated. Modifies the <see cref="Element.IsDirty"/> to check invalidation type.</param>
		/// <remarks>
		/// <para>If <paramref name="e"/> is not dirty, only that element bounds are
		/// invalidated: with default implementation, this means incremental update
		/// and faster rendering response..</para>
		/// <para>If you modify that element bounds or contents, effects will
		/// be propagated to adjacent elements that are not automatically
		/// invalidated: if you modify <paramref name="e"/> owning a property
		/// that influences the renderer, you should set the <see cref="Element.IsDirty"/>
		/// to true after modifying it, and then perform a normal <b>Invalidate()</b>
		/// (so the whole control will be invalidated).</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Invalidate(Element e)
		{
			// Nothing is invalidated during BeginUpdate/EndUpdate; EndUpdate repaints everything
			// when the count falls back to 0.
			if (e != null && this.Element != null && _updating <= 0)
			{
				if (e.IsDirty)
				{
					Invalidate();
				}
				else
				{
					Rectangle rEvent = GetBounds(e);
					// Shadows add 4 pixels to the right and bottom that would otherwise be left
					// undrawn.
					if (e.RenderStyle.HasShadow())
					{
						rEvent.Width += 4;
						rEvent.Height += 4;
					}
					Invalidate(rEvent);
				}
			}
		}

		/// <summary>
		/// Prevents unwanted repaintings when updating <see cref="Element"/> tree.
		/// </summary>
		/// <remarks>
		/// After calling this method, you must call <see cref="EndUpdate"/> in order
		/// to restore painting ability.
		/// </remarks>
		protected void BeginUpdate()
		{
			_updating++;
		}

		/// <summary>
		/// Enables painting again and updates <see cref="XView"/> (that was
		/// suspended by calling the <see cref="BeginUpdate"/> method).
		/// </summary>
		protected void EndUpdate()
		{
			// Calls must pair up: an extra EndUpdate makes the count negative, and repaints then
			// never resume.
			_updating--;
			if (_updating == 0)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Determines position and size of specified <see cref="Element"/> relatively to this instance.
		/// </summary>
		/// <param name="e"><see cref="Element"/> to find bounds for.</param>
		/// <returns>A rectangle in <b>this.Element</b> coordinates corresponding to position and size of specified element.</returns>
		public Rectangle GetBounds(Element e)
		{
			return GetBounds(e, false, false);
		}

		/// <summary>
		/// Determines position and size of specified <see cref="Element"/> relatively to this instance.
		/// </summary>
		/// <param name="e"><see cref="Element"/> to find bounds for.</param>
		/// <param name="contentArea">if true, deflates child element bounds with its <see cref="Element.BorderThickness"/>.</param>
		/// <param name="clip">if true, positions exeeding valid scroll area will be intersected with valid scroll area.</param>
		/// <returns>A rectangle in <b>this.Element</b> coordinates corresponding to position and size of specified element.</returns>
		public Rectangle GetBounds(Element e, bool contentArea, bool clip)
		{
			// The bounds come in element coordinates and are moved by the scroll offset. Parts
			// that end before the scroll origin, the frozen area, stay in place.
			Rectangle rObj = e.GetBounds(null, contentArea, clip);
			Point ptScroll = this.ScrollPosition;

			// RTL
			if (this.IsRtlScroll)
			{
				// In RTL the horizontal offset is mirrored. Example: ScrollPosition.X of -20, a
				// client width of 300 and an element width of 500 give 20 + (300 - 500) = -180.
				ptScroll = new Point(
					-this.ScrollPosition.X + (ClientSize.Width - this.Element.Width),
					this.ScrollPosition.Y);
			}

			if (ptScroll != Point.Empty)
			{
				Point ptOrigin = GetScrollOrigin();
				// An element whose right or bottom edge lies past the origin moves with the scroll
				// on that axis.
				if (rObj.Right > ptOrigin.X)
				{
					rObj.X += ptScroll.X;
				}
				if (rObj.Bottom > ptOrigin.Y)
				{
					rObj.Y += ptScroll.Y;
				}
				// Elements fully inside the scrolling quadrant are clipped to the scroll area, so
				// they never overlap the frozen rows or columns.
				if (GetIsScrollable(e))
				{
					Rectangle rOrigin = new Rectangle(ptOrigin, this.ScrollSize);
					rOrigin.Height -= ptOrigin.Y;
					rOrigin.Width -= ptOrigin.X;
					rOrigin.Offset(ptScroll);
					rObj.Intersect(rOrigin);
				}
			}
			return rObj;
		}

		/// <summary>
		/// An element counts as scrollable only when a nonzero scroll origin exists and its
		/// top-left lies at or past it on both axes.
		/// </summary>
		internal bool GetIsScrollable(Element e)
		{
			bool isScrollable = false;
			Element r = this.Element as Element;
			if (r != null)
			{
				Point ptOrigin = r.GetScrollOrigin();
				if (ptOrigin != Point.Empty)
				{
					Rectangle rObj = e.GetBounds(r);
					isScrollable = (rObj.X >= ptOrigin.X && rObj.Y >= ptOrigin.Y);
				}
			}
			return isScrollable;
		}

		/// <summary>
		/// Attempts to give given <see cref="Element"/> focus.
		/// </summary>
		/// <param name="e"><see cref="Element"/> to give focus.</param>
		/// <remarks>When control gets the keyboard focus (if <see cref="P:System.Windows.Forms.Control.TabStop"/> is false,
		/// focusing an element is not allowed: you must call <see cref="Control.Focus"/> manually.</remarks>
		/// <returns>True if give operation completed successfully, false otherwise.</returns>
		public bool Focus(Element e)
		{
			if (e != null)
			{
				if (!e.IsEnabled || !e.IsVisible)
					return false;

				// Focus goes to the nearest focusable ancestor of a non-focusable element; when
				// none exists it fails.
				while (e != null && !e.Focusable)
				{
					e = e.Parent;
				}
				
                if (e == null)
					return false;
			}

			if (e != _eFocus)
			{
				Element old = _eFocus;
				if (old != null)
				{
                    // perform validation
                    if (_inValidate ||
						(!old.Validated && (DateTime.UtcNow.Ticks - this._lastFaultTick) < 1000000L))
					{
						// cannot exit this element while it is being validated or has just failed validation
						Control c = old.HostedControl;
						// Focus is kept in the hosted control of the element still being
						// validated.
						if (c != null && c.Parent != null && c.CanFocus)
						{
							c.Focus();
						}
						return false;
					}

					// Validated is set before OnValidating runs, so a nested focus request or
					// OnValidating of the control can tell a validation is under way. It is reset
					// to false below when the handler cancels.
					old.Validated = true;
					CancelEventArgs ea = new CancelEventArgs();
					// _inValidate marks the handler's run, so a Focus call made from inside
					// OnValidating returns false instead of starting a second validation.
					_inValidate = true;
					try
					{
						old.OnValidating(ea);
					}
					finally
					{
						_inValidate = false;
					}

					if (ea.Cancel)
					{
						old.Validated = false;
						this._lastFaultTick = DateTime.UtcNow.Ticks;
						return false;
					}

				    _inValidate = true;
					try
					{
						old.OnValidated(EventArgs.Empty);
					}
					finally
					{
						_inValidate = false;
					}

					// A handler may have moved focus itself through a nested Focus call;
					// lost-focus is raised only when the old element still holds focus.
					if (old == _eFocus)
					{
						old.OnLostFocus(EventArgs.Empty);
						Invalidate(old);
					}
				}

				// When a handler already moved focus elsewhere, that change stands and e is not
				// applied.
				if (old == _eFocus)
				{
					_eFocus = e;
					if (e != null)
					{
						// XView can receive focus without sinking it (when element hosts a control).
						bool hef = HandleElementFocus;
						HandleElementFocus = false;
						Focus();
						HandleElementFocus = hef;

						// OnGotFocus of the control can reset _eFocus, so it is checked again
						// before raising the element event.
						if (_eFocus != null)
						{
							_eFocus.OnGotFocus(EventArgs.Empty);
							Invalidate(_eFocus);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Gets <see cref="Element"/> with input focus.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element FocusedElement
		{
			get
			{
				return _eFocus;
			}
		}

		/// <summary>
		/// Determines topmost (with least index) visible <see cref="Element"/> at specified point.
		/// </summary>
		/// <returns>Element located under current mouse position.</returns>
		public Element HitTest()
		{
			Point p = this.PointToClient(Control.MousePosition);
			return this.HitTest(p);
		}

		/// <summary>
		/// Determines topmost (with least index) visible <see cref="Element"/> at specified point.
		/// </summary>
		/// <param name="pt">Point to test.</param>
		/// <returns>Element located under specified point.</returns>
		public Element HitTest(Point pt)
		{
			if (this.Element == null)
				return null;

			Point ptScroll = this.ScrollPosition;

			// RTL
			if (this.IsRtlScroll)
			{
				ptScroll = new Point(
					-this.ScrollPosition.X + (ClientSize.Width - this.Element.Width),
					this.ScrollPosition.Y);
			}

			Point ptOrigin = GetScrollOrigin();
			// Points inside the frozen bands are not shifted by the scroll on that axis. The
			// comparison is strict, so a point exactly on the origin counts as frozen.
			if (ptOrigin != Point.Empty)
			{
				if (pt.X > ptOrigin.X)
				{
					pt.Offset(-ptScroll.X, 0);
				}
				if (pt.Y > ptOrigin.Y)
				{
					pt.Offset(0, -ptScroll.Y);
				}
			}
			else
			{
				pt.Offset(-ptScroll.X, -ptScroll.Y);
			}
			return this.Element.HitTest(pt);
		}

		/// <summary>
		/// Scrolls the <see cref="Element"/> to given scroll position.
		/// </summary>
		public void ScrollIntoView(Element e)
		{
			if (e != null)
			{
				Rectangle rObj = GetBounds(e);
				ScrollIntoView(rObj);
			}
		}

		/// <summary>
		/// Scrolls the view into the position where specified <paramref>pt</paramref>
		/// is visible.
		/// </summary>
		/// <param name="pt">Point to show on display</param>
		public void ScrollIntoView(Point pt)
		{
			Rectangle r = new Rectangle(pt, System.Drawing.Size.Empty);
			ScrollIntoView(r);
		}

		/// <summary>
		/// Scrolls the view into the position where specified <paramref>rc</paramref>
		/// is visible.
		/// </summary>
		/// <param name="r">rectangle to show on display</param>
		public void ScrollIntoView(Rectangle r)
		{
			if (this.Element == null)
				return;

			Rectangle rView = this.ClientRectangle;
			bool fv = true, fh = true;
			Point ptOrigin = GetScrollOrigin();
			// With frozen areas, the visible rectangle shrinks to the scrolling part on each axis.
			// A rectangle wholly inside the frozen band on an axis does not scroll on that axis.
			if (ptOrigin != Point.Empty && r != Rectangle.Empty)
			{
				if (r.Bottom > ptOrigin.Y)
				{
					rView.Y = ptOrigin.Y;
					rView.Height -= ptOrigin.Y;
				}
				else
				{
					fv = false;
				}
				if (r.Right > ptOrigin.X)
				{
					rView.X = ptOrigin.X;
					rView.Width -= ptOrigin.X;
				}
				else
				{
					fh = false;
				}
			}

			Point offset = new Point();
			if (fv)
			{
				if (r.Bottom > rView.Bottom)
				{
					offset.Y = rView.Bottom - r.Bottom;
				}
				// The top check runs after the bottom one, so for a rectangle taller than the view
				// its top edge wins.
				if ((r.Top + offset.Y) < rView.Top)
				{
					offset.Y = rView.Top - r.Top;
				}
			}
			if (fh)
			{
				if (this.IsRtlScroll)
				{
					// Currently left and right are tested as shown below. This means that
					// the "cropped" state of the element (which is important in RTL mode)
					// is not influenced at all.
					// Out of this, it comes that we do not check "Right" for "Inside View"
					// rule, and we do not check "Left" for "Overlegth" rule. This is enough
					// to have the desired behavior (not adding any special-casing)
					// Left - >
					//       Right ->
					if (r.Left < rView.Left)
					{
						offset.X = rView.Left + r.Left;
					}
					// In RTL, offset.X is applied with the opposite sign, matching the mirrored
					// scroll position.
					if ((r.Right - offset.X) > rView.Right)
					{
						offset.X = r.Right - rView.Right;
					}
				}
				else
				{
					if (r.Right > rView.Right)
					{
						offset.X = rView.Right - r.Right;
					}
					if ((r.Left + offset.X) < rView.Left)
					{
						offset.X = rView.Left - r.Left;
					}
				}
			}
			if (offset != Point.Empty)
			{
				// The computed offset is relative and is added to the current ScrollPosition.
				offset.Offset(ScrollPosition);
				ScrollPosition = offset;
			}
		}

		// tooltip support

		/// <summary>
		/// Gets a reference to an instance of <see cref="C1SuperTooltip.C1SuperTooltipBase"/> which
		/// is used by this instance for rendering dynamic tooltips.
		/// </summary>
		/// <remarks>If you don't set up this property, the inner instance of
		/// <see cref="C1SuperTooltip.C1SuperTooltipBase"/> class is used, and you don't have to handle its
		/// display status as the <see cref="XView"/> class handles it itself.
		/// If, however, you're subscribing your class to <see cref="XView"/> class using
		/// the <see cref="C1SuperTooltip.C1SuperTooltipBase"/> class supporting that,
		/// then you have to either provide the same to this XView (which is recommended way)
		/// or provide the <see cref="C1SuperTooltip.C1SuperTooltipBase"/> class supporting this XView
		/// to your class (and then you have to manipulate the display status such as creating
		/// and removing tooltips, as well as pushing the mouse events to your class).</remarks>
		[C1Category(typeof(C1.Win.Strings), "Behavior")]
		[C1Description(typeof(C1.Win.Strings), "XView.SuperTooltip", "The external instance of C1SuperTooltip class used to display tooltips for inner elements.")]
		[TypeConverter(typeof(TooltipConverter))]
		[DefaultValue(null)]
		public C1.Win.SuperTooltip.C1SuperTooltipBase SuperTooltip
		{
			get
			{
				return _toolTipExt;
			}
			set
			{
				if (_toolTipExt != value)
				{
					// The tooltip in effect is the external one, or the inner one when none is
					// set. Active XView state moves from the old to the new one.
					C1.Win.SuperTooltip.C1SuperTooltipBase oldTooltip = (_toolTipExt != null) ? _toolTipExt : this.InnerTooltip;
					_toolTipExt = value;
					C1.Win.SuperTooltip.C1SuperTooltipBase newTooltip = (_toolTipExt != null) ? _toolTipExt : this.InnerTooltip;

					if (this.ShowToolTips)
					{
						oldTooltip.MoveXViewTo(this, newTooltip);
					}

					this.ResubscribeTooltip(oldTooltip, newTooltip);
				}
			}
		}

		/// <summary>
		/// Provides the mechanism to an inherits to subscribe the changes of
		/// the tooltip being assigned through <see cref="SuperTooltip"/> property.
		/// </summary>
		/// <param name="oldTooltip">The old tooltip value. Unsubscribe all the events of the old tooltip instance here.</param>
		/// <param name="newTooltip">The new value being about to assign to. Subscribe all the events of the new tooltip instance here.</param>
		protected virtual void ResubscribeTooltip(C1.Win.SuperTooltip.C1SuperTooltipBase oldTooltip, C1.Win.SuperTooltip.C1SuperTooltipBase newTooltip)
		{
		}

		/// <summary>
		/// Gets the inner tooltip manager instance.
		/// </summary>
		/// <remarks>This method is meaningful when the public ToolTip property was not set
		/// as it gets the ToolTip real used by control. The Tooltip class
		/// is also used when setting values with SetToolTip.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected C1.Win.SuperTooltip.C1SuperTooltipBase InnerTooltip
		{
			get
			{
				// The inner tooltip is created lazily, so reading it always returns an instance.
				if (_toolTipInt == null)
				{
					_toolTipInt = new C1.Win.SuperTooltip.C1SuperTooltipBase();
					_toolTipInt.RoundedCorners = true;
					_toolTipInt.BackgroundGradient = C1.Win.SuperTooltip.BackgroundGradient.Automatic;
				}
				return _toolTipInt;
			}
		}

		/// <summary>
		/// Actual ToolTip to be used (external or inner).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1.Win.SuperTooltip.C1SuperTooltipBase EffectiveTooltip
		{
			get
			{
				return _toolTipExt != null? _toolTipExt : InnerTooltip;
			}
		}

		/// <summary>
		/// Gets or sets whether the tooltip should be displayed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool ShowToolTips
		{
			get { return _showTooltips; }
			set
			{
				if (_showTooltips != value)
				{
					_showTooltips = value;

					if (!value)
					{
						if (_toolTipExt != null)
							_toolTipExt.DetachFromXView(this);
						else if (_toolTipInt != null)
							_toolTipInt.DetachFromXView(this);
					}
				}
			}
		}

		/// <summary>
		/// Sets the tooltip text for a control.
		/// </summary>
		/// <param name="control">Control for which the text is set.</param>
		/// <param name="text">Text of the tooltip.</param>
		public void SetToolTip(Control control, string text)
		{
			this.InnerTooltip.SetToolTipInt(control, text);
		}

		/// <summary>
		/// Gets the tooltip text for a control.
		/// </summary>
		/// <param name="control">Control for which the tooltip is queried.</param>
		/// <returns>Text of the tooltip.</returns>
		public string GetToolTip(Control control)
		{
			return this.InnerTooltip.GetToolTipInt(control);
		}

		/// <summary>
		/// Updates ToolTip appearance (during runtime).
		/// </summary>
		public void UpdateToolTip()
		{
			// Unlike EffectiveTooltip, this does not create the inner tooltip until there is text
			// to show.
			C1.Win.SuperTooltip.C1SuperTooltipBase tt = (_toolTipExt != null) ? _toolTipExt : _toolTipInt;
			if (this.ShowToolTips)
			{
				if (tt == null || !tt.TrackingMode)
				{
					// find text to display
					string tipText = string.Empty;
					// The nearest element on the way up from the hovered one with non-empty tip
					// text wins.
					for (Element e = _eHover; e != null; e = e.Parent)
					{
						if (e is IToolTipElement)
						{
							tipText = (e as IToolTipElement).ToolTipText;
							if (tipText != null && tipText.Length > 0)
								break;
						}
					}
					if (tipText == null)
					{
						tipText = string.Empty;
					}

					// move/display ToolTip and note that this.ShowToolTips can be modified
					// during the calls below
					string oldTipText = (tt == null) ? string.Empty : tt.GetToolTipInt((Control)this);
					// The tooltip is updated only when the text changes, which avoids flicker
					// while the mouse moves within one element.
					if (tipText != oldTipText)
					{
						if (tt == null)
						{
							tt = InnerTooltip;
						}
						tt.SetToolTipInt((Control)this, tipText);
					}
				}
			}
		}

		/// <summary>
		/// Hides the tooltip.
		/// </summary>
		/// <remarks>This method is provided to allow to force the tooltip to hide when
		/// the control is NOT hidden. The control hides its tooltip automatically.</remarks>
		public void HideToolTip()
		{
			C1.Win.SuperTooltip.C1SuperTooltipBase tt = (_toolTipExt != null) ? _toolTipExt : _toolTipInt;
			if (tt != null)
				tt.Hide();
		}

		private void DisposeInnerTooltip()
		{
			if (_toolTipInt != null)
			{
				_toolTipInt.RemoveAll();
			    _toolTipInt.Dispose();
				_toolTipInt = null;
			}
		}

		internal virtual ICollection Components
		{
			get
			{
				return null;
			}
		}

		private Point GetScrollOrigin()
		{
			if (this.Element != null)
			{
				return this.Element.GetScrollOrigin();
			}
			return Point.Empty;
		}

		internal void UpdateHostedControls()
		{
			// defines Z order of hosted controls
			Control.ControlCollection list = this.Controls;
			// The index goes back after RemoveAt so the control that slides into slot i is still
			// checked.
			for (int i = 0; i < list.Count; ++i)
			{
				ControlHostElement ce = list[i].Tag as ControlHostElement;
				if (ce != null && !ce.SettingFont)
				{
					Control c = ce.Control;
					// mega-sanity check
					if (c == null || !ce.IsVisible || ce.HostControl != this)
					{
						list.RemoveAt(i--);
						continue;
					}

					if (c.Visible)
					{
						// visibility of each parent
						Rectangle rc = this.GetBounds(ce, true, true);
						// The clipped bounds are moved into each ancestor's coordinates and cut by
						// that ancestor. This leaves only the part that is really visible on
						// screen.
						for (Control p = this; p.Parent != null; p = p.Parent)
						{
							Rectangle rc1 = new Rectangle(p.Bounds.Location, p.Bounds.Size);
							if (p is Form && (p as Form).IsMdiChild)
							{
								// exclude MDI child title and/or menu bars
								int h = p.Bounds.Height - p.ClientRectangle.Height;
								rc1.Y += h;
								rc1.Height -= h;
							}
							rc.Offset(rc1.X, rc1.Y);
							rc.Intersect(rc1);
						}
						// auto-show/hide control
						if (rc.Width < 2 || rc.Height < 2)
						{
							if (!c.ContainsFocus)
							{
								list.RemoveAt(i--);
							}
							else if (!ce.HiddenFocus)
							{
								// This makes the hosted control invisible, but does not compromise
								// focus (keyboard or mouse wheel scrolling)
								c.Bounds = new Rectangle(-32000, -32000, 0, 0);
								ce.HiddenFocus = true;
							}
						}
					}
				}
			}
		}

		private void CleanHostedControls()
		{
			for (int i = 0; i < this.Controls.Count; ++i)
			{
				Element e = this.Controls[i].Tag as Element;
				if (e != null)
				{
					if (!e.Visible || e.HostControl != this)
					{
						this.Controls.RemoveAt(i--);
					}
				}
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The inner tooltip is disposed after the base disposal, and only on the managed path.
			base.Dispose(disposing);
			if (disposing)
			{
				DisposeInnerTooltip();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether host controls shall be allowed to receive focus using Windows mechanism.
		/// </summary>
		/// <remarks>Tab navigation is handled internally (since hosted <see cref="Element"/> can be focused);
		/// <b>HandleElementFocus</b> flag only affects the (backwards compatible) behavior of transferring focus
		/// to the child <see cref="Control"/> when that <see cref="Element"/> gets the focus itself.</remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HandleElementFocus
		{
			get { return _handleElementFocus; }
			set { _handleElementFocus = value; }
		}

		/// <summary>
		/// Determines whether the <see cref="Control"/> is an input key or a normal key
		/// that requires preprocessing.
		/// </summary>
		/// <param name="keyData">One of the <see cref="Keys"/> values.</param>
		/// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			XViewHost xviewHost = Parent as XViewHost;

			if (xviewHost != null && xviewHost.IsInputKeyHost(keyData))
			{
				return true;
			}
			if (!HandleElementFocus)
			{
				// Without element focus every key except Tab and Shift+Tab goes to the control, so
				// Tab keeps the normal form navigation.
				return ((keyData != Keys.Tab) && (keyData != (Keys.Tab | Keys.Shift)));
			}
			else
			{
				if (FocusedElement != null && FocusedElement.IsInputKey(keyData))
				{
					return true;
				}

				switch (keyData)
				{
					// Down behaves like Tab and Up like Shift+Tab, moving between tab-stop
					// siblings. The key counts as an input key only when a move took place.
					case Keys.Tab:
					case Keys.Down:
						return HandleTabKey(true);

					case Keys.Up:
					case Keys.Tab | Keys.Shift:
						return HandleTabKey(false);

					default:
						// let the base class decide
						return base.IsInputKey(keyData);
				}
			}
		}

		/// <summary>
		/// Indicates next element in tab order using specified key modifiers and return rules.
		/// </summary>
		/// <param name="e"><see cref="Element"/> to start search on.</param>
		/// <param name="forward">True to go forwards, false to go backwards.</param>
		/// <param name="tabStopOnly">True to search only elements marked with <see cref="C1.Framework.Element.ElementFlags.TabStop"/>.</param>
		/// <param name="nested">True to search children too.</param>
		/// <param name="wrap">True to search from beginning while end is reached.</param>
		/// <returns>Next element is tab-order if one found, null otherwise.</returns>
		protected internal virtual Element GetNextElement(Element e, bool forward, bool tabStopOnly, bool nested, bool wrap)
		{
			// Only the siblings of e are searched; with nested, the children of e are searched
			// first. A root element, one with no parent, always gives null.
			Element r = null;
			if (e != null && e.Parent != null && e.Parent.HasChildren)
			{
				Element eParent = e.Parent;
				ElementList col = eParent.Children;
				int idx = col.IndexOf(e);
				if (forward)
				{
					if (nested && e.HasChildren)
					{
						r = GetNextElement(e.Children, 0, e.Children.Count - 1, tabStopOnly, nested);
					}
					if (r == null)
					{
						r = GetNextElement(col, idx + 1, col.Count - 1, tabStopOnly, nested);
					}
					if (r == null && wrap)
					{
						// Wrapping searches the siblings before e (indices 0 to idx-1). Example:
						// with 5 siblings and idx 3, forward order is the children of e, then 4,
						// then 0 to 2.
						r = GetNextElement(col, 0, idx - 1, tabStopOnly, nested);
					}
				}
				else
				{
					if (nested && e.HasChildren)
					{
						r = GetPreviousElement(e.Children, e.Children.Count - 1, 0, tabStopOnly, nested);
					}
					if (r == null)
					{
						r = GetPreviousElement(col, idx - 1, 0, tabStopOnly, nested);
					}
					if (r == null && wrap)
					{
						r = GetPreviousElement(col, col.Count - 1, idx + 1, tabStopOnly, nested);
					}
				}
			}
			return r;
		}

		private static Element GetNextElement(ElementList children, int start, int end, bool tabStopOnly, bool nested)
		{
			// An element that is not focusable itself can still yield a focusable descendant when
			// nested is true. The search is depth-first in list order.
			for (int i = start; i <= end; ++i)
			{
				Element e = children[i];
				if (e != null)
				{
					if (e.Visible && e.Enabled && e.Focusable)
					{
						if (!tabStopOnly || e.GetFlags(Element.ElementFlags.TabStop))
						{
							return e;
						}
					}
					if (nested && e.HasChildren)
					{
						e = GetNextElement(e.Children, 0, e.Children.Count - 1, tabStopOnly, true);
						if (e != null)
						{
							return e;
						}
					}
				}
			}
			return null;
		}

		private static Element GetPreviousElement(ElementList children, int start, int end, bool tabStopOnly, bool nested)
		{
			// Mirror of GetNextElement: the loop walks from start down to end, so start must be
			// greater than or equal to end.
			for (int i = start; i >= end; --i)
			{
				Element e = children[i];
				if (e != null)
				{
					if (e.Visible && e.Enabled && e.Focusable)
					{
						if (!tabStopOnly || e.GetFlags(Element.ElementFlags.TabStop))
						{
							return e;
						}
					}
					if (nested && e.HasChildren)
					{
						e = GetPreviousElement(e.Children, e.Children.Count - 1, 0, tabStopOnly, true);
						if (e != null)
						{
							return e;
						}
					}
				}
			}
			return null;
		}

		private bool HandleTabKey(bool forward)
		{
			Element e = FocusedElement;
			if (e != null)
			{
				Element next = GetNextElement(e, forward, true, false, false);
				if (next != null)
				{
					next.Focus();
					return true;
				}

				Control c = Parent;
				if (c != null)
				{
					e.Validated = true;

					Control prev = this;
					// The search walks up the parent chain and stops at the first Form. At each
					// level it asks the parent to move past the branch holding this view. The move
					// counts only if focus really left, or if validation of e failed during it,
					// which clears Validated.
					for (Control c2 = c.Parent; c2 != null && !(c is Form); c = c2, c2 = c2.Parent)
					{
						if (c.SelectNextControl(prev, forward, true, true, false) &&
							(!prev.ContainsFocus || !e.Validated))
						{
							return true;
						}
						prev = c;
					}

					// At the top the search wraps, so focus can cycle back to the start of the
					// container.
					if (c.SelectNextControl(prev, forward, true, true, true) &&
						(!prev.ContainsFocus || !e.Validated))
					{
						return true;
					}

					Form f = c as Form;
					// For a top-level or MDI child form, the whole form is searched from the
					// start.
					if (f != null && (f.IsMdiChild || f.ParentForm == null))
					{
						if (f.SelectNextControl(null, forward, true, true, false) &&
							(!ContainsFocus || !e.Validated))
						{
							return true;
						}
					}
				}

				// When no outer control took focus, the search wraps inside the parent of e.
				next = GetNextElement(e, forward, true, false, true);
				if (next != null)
				{
					next.Focus();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the control host is an input key or a normal key
		/// that requires preprocessing.
		/// </summary>
		/// <param name="ctl">The control host of the <see cref="Keys"/> value.</param>
		/// <param name="keyData">One of the Keys values.</param>
		/// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
		public virtual bool IsInputKey(Control ctl, Keys keyData)
		{
			return IsInputKey(keyData);
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.GotFocus"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnGotFocus(EventArgs e)
		{
			if (IsDisposed)
				return;

			if (HandleElementFocus)
			{
				// On entry, the first tab-stop element is focused, or the last one when Shift is
				// held, as with Shift+Tab. An empty root focuses nothing.
				if (_eFocus == null && this.Element != null && this.Element.HasChildren)
				{
					bool forward = (ModifierKeys & Keys.Shift) == 0;
					ElementList children = this.Element.Children;
					// Starting from the edge child, GetNextElement moves past it. The edge child
					// can therefore only be picked through its own nested children.
					Element first = forward ? children[0] : children[children.Count - 1];
					first = GetNextElement(first, forward, true, true, false);
					if (first != null)
					{
						Focus(first);
					}
				}
				else if (_eFocus != null)
				{
					// A focused element that became hidden or left its host is dropped. _eFocus is
					// cleared first so Focus(null) skips validation of an element that is gone.
					if (!_eFocus.IsVisible || _eFocus.HostControl == null)
					{
						_eFocus = null;
						Focus(null);
					}
					else
					{
						_eFocus.OnGotFocus(e);
						if (_eFocus != null)
						{
							Invalidate(_eFocus);
						}
					}
				}
			}
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.Leave"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnLeave(EventArgs e)
		{
			Focus(null);
			base.OnLeave(e);
		}

		/// <summary>
		/// Occurs when the XView levels (validates) its content.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			Element el = this.FocusedElement;
			if (el != null)
			{
				// Validated is false while a validation of the element is pending or has failed,
				// so the control refuses to lose focus.
				if (!el.Validated)
				{
					// cannot exit this element because we are inside its child's validating event
					e.Cancel = true;
				}
				else
				{
					// The previous flag is restored rather than cleared, because this call can be
					// nested inside Focus(Element).
					bool old = _inValidate;
					_inValidate = true;
					try
					{
						el.OnValidating(e);
					}
					finally
					{
						_inValidate = old;
					}
				}
			}
			base.OnValidating(e);
		}

		/// <summary>
		/// Occurs when the XView completes (validates) its content.
		/// </summary>
		protected override void OnValidated(EventArgs e)
		{
			Element el = this.FocusedElement;
			if (el != null)
			{
				bool old = _inValidate;
				_inValidate = true;
				try
				{
					el.OnValidated(e);
				}
				finally
				{
					_inValidate = old;
				}
			}
			base.OnValidated(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyDown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data. </param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (_eFocus != null)
			{
				_eFocus.OnKeyDown(e);
				// An element handler may dispose the control, so nothing below may touch it
				// afterwards.
				if (IsDisposed)
					return;

				if (this.Element.IsDirty)
				{
					Invalidate();
				}
			}
			if (!e.Handled)
			{
				base.OnKeyDown(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyUp"/> event.
		/// </summary>
		/// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data. </param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (_eFocus != null)
			{
				_eFocus.OnKeyUp(e);
				if (IsDisposed)
					return;

				if (this.Element.IsDirty)
				{
					Invalidate();
				}
			}
			if (!e.Handled)
			{
				base.OnKeyUp(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyPress"/> event.
		/// </summary>
		/// <param name="e">An <see cref="KeyPressEventArgs"/> that contains the event data. </param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (_eFocus != null)
			{
				_eFocus.OnKeyPress(e);
				if (IsDisposed)
					return;

				if (this.Element.IsDirty)
				{
					Invalidate();
				}
			}
			if (!e.Handled)
			{
				base.OnKeyPress(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseWheel"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Element el = HitTest(e.Location);
			if (el != null && el.IsEnabled)
			{
				for (; el != null; el = el.Parent)
				{
					if (el.Enabled && el.OnMouseWheel(e))
					{
						HandledMouseEventArgs hea = e as HandledMouseEventArgs;
						if (hea != null)
						{
							hea.Handled = true;
						}
						return;
					}
				}
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (IsDisposed)
				return;

			// A captured element gets every move, even outside its bounds, until the button is
			// released.
			Element el = (_eCapture != null) ? _eCapture : HitTest(e.Location);
			if (el != null && el.IsEnabled)
			{
				el.OnMouseMove(e);
				if (this.Element.IsDirty)
				{
					Invalidate();
				}
			}
			CheckHover();
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.Click"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnClick(EventArgs e)
		{
			if (_eCapture != null)
			{
				Element el = HitTest();
				// The click reaches the element only when the release happens over the same
				// element that took the press.
				if (el == _eCapture && el.IsEnabled)
				{
					el.OnClick(e);
					if (IsDisposed)
						return;

					if (this.Element.IsDirty)
					{
						Invalidate();
					}
				}
			}
			base.OnClick(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.DoubleClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnDoubleClick(EventArgs e)
		{
			Element el = HitTest();
			if (el != null && el.IsEnabled)
			{
				el.OnDoubleClick(e);
				if (IsDisposed)
					return;

				if (this.Element.IsDirty)
				{
					Invalidate();
				}
			}
			base.OnDoubleClick(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Element el = HitTest(e.Location);
			if (el != null && _eCapture == null)
			{
				if (el.IsEnabled)
				{
					bool focus = this.GetStyle(ControlStyles.Selectable);
					if (focus && !ContainsFocus && !DesignMode)
					{
						// mouse hovering affects focus
						// BUT dragging elements should not mess up with that
						// therefore we first check if we're trying to drag an element.
						bool dragClick = false;
						// The button is still reported as pressed before Focus(). When Focus()
						// changes the button state, another control took a drag, and this press is
						// dropped.
						if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) == MouseButtons.Left ||
							(e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) == MouseButtons.Right))
						{
							dragClick = true;
						}

						bool hef = HandleElementFocus;
						HandleElementFocus = false;
						Focus();
						HandleElementFocus = hef;

						if (dragClick)
						{
							if (
								(e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) != MouseButtons.Left) ||
								(e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) != MouseButtons.Right)
								)
							{
								// mouse button set changed, meaning that we are dragging
								// another control, so avoid setting focus at all
								// to support visual embedment
								return;
							}
						}
					}

					_eCapture = el;
					Focus(focus ? _eCapture : null);
					if (_eCapture != null)
					{
						_eCapture.OnMouseDown(e);
						if (IsDisposed)
							return;

						if (this.Element.IsDirty)
						{
							Invalidate();
						}
					}
				}
				else
				{
					// A disabled element still takes capture, so the matching MouseUp reaches it.
					// Only a right press is forwarded, for context menus.
					_eCapture = el;
					if (e.Button == MouseButtons.Right)
					{
						el.OnMouseDown(e);
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			Element el = (_eCapture != null) ? _eCapture : HitTest(e.Location);
			if (el != null)
			{
				if (el.IsEnabled)
				{
					el.OnMouseUp(e);
					if (IsDisposed)
						return;

					if (this.Element.IsDirty)
					{
						Invalidate();
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					el.OnMouseUp(e);
				}
				else if (e.Button == MouseButtons.Left)
				{
					// For a disabled element the left release ends capture through
					// OnMouseLostCapture instead of a normal MouseUp.
					el.OnMouseLostCapture(e);
					if (IsDisposed)
						return;

					if (this.Element.IsDirty)
					{
						Invalidate();
					}
				}
			}
			_eCapture = null;
			CheckHover();
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseEnter"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnMouseEnter(EventArgs e)
		{
			if (!_mouseEntered)
			{
				_mouseEntered = true;
				CheckHover();
				base.OnMouseEnter(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseLeave"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnMouseLeave(EventArgs e)
		{
			// The leave is handled only when IsMouseInsideXView reports the pointer outside. That
			// guards against leave events posted while the pointer moves over hosted controls.
			if (_mouseEntered && !IsMouseInsideXView())
			{
				// when mouse button was released, Leave event is posted
				// this test fixes incorrectly posted event
				_mouseEntered = false;
				CapturedElement = null;
				CheckHover();
				base.OnMouseLeave(e);
			}
		}

		/// <summary>
		/// Returns true if the mouse is still within this XView.
		/// </summary>
		/// <remarks>Mouse can leave the XView bounds while hosting controls,
		/// even if inside of the cropped area. This methods detects it
		/// so mouse events will not be raised.
		/// </remarks>
		protected virtual bool IsMouseInsideXView()
		{
			return false;
		}

		/// <summary>
		/// Gets or sets the element currently capturing the mouse.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element CapturedElement
		{
			get { return _eCapture; }
			set { _eCapture = value; }
		}

		/// <summary>
		/// Gets the <see cref="Element"/> currently responsible for current mouse position hover status.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element HoveredElement
		{
			get { return _eHover; }
		}

		/// <summary>
		/// Refreshes <see cref="HoveredElement"/> and <see cref="Cursor"/> based on current position of the mouse.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CheckHover()
		{
			// A dirty host has no valid layout for hit testing, so hover is left alone until the
			// next paint.
			if (IsDisposed || _eHosted.IsDirty || DesignMode)
				return;

			Element eMouse = null;
			Element eCursor = null;

			if (_mouseEntered)
			{
				eMouse = HitTest();
			}

			// Capture takes priority for the cursor. Otherwise the cursor comes from the nearest
			// enabled element at or above the one under the mouse.
			eCursor = _eCapture;
			if (eCursor == null)
			{
				for (Element e = eMouse; e != null; e = e.Parent)
				{
					if (e.IsEnabled)
					{
						eCursor = e;
						break;
					}
				}
			}

			// Hover and enter are tracked apart: hover is the element hit exactly, enter is the
			// one that sets the cursor. Each raises its own leave and enter pair.
			if (eMouse != _eHover)
			{
				if (_eHover != null && _eHover.IsEnabled)
				{
					_eHover.OnMouseLeaveHover(EventArgs.Empty);
				}

				_eHover = eMouse;

				if (_eHover != null && _eHover.IsEnabled)
				{
					_eHover.OnMouseEnterHover(EventArgs.Empty);
				}

				UpdateToolTip();
			}

			if (eCursor != _eEnter)
			{
				if (_eEnter != null && _eEnter.IsEnabled)
				{
					_eEnter.OnMouseLeave(EventArgs.Empty);
				}

				_eEnter = eCursor;

				if (_eEnter != null && _eEnter.IsEnabled)
				{
					_eEnter.OnMouseEnter(EventArgs.Empty);
				}

				UpdateCursor();
			}
		}

		private void UpdateCursor()
		{
			Cursor c = null;
			// The first element on the way up from _eEnter with a cursor sets it. With none, null
			// is given to CursorInternal.
			for (Element e = _eEnter; e != null; e = e.Parent)
			{
				Cursor k = e.RenderStyle.Cursor;
				if (k != null)
				{
					c = k;
					break;
				}
			}
			if (this.CursorInternal != c)
			{
				CursorInternal = c;
			}
		}

		/// <summary>
		/// Updates content element bounds (when it gets dirty).
		/// </summary>
		/// <remarks>Override this method to update element bounds based on other criteria.</remarks>
		/// <seealso cref="T:AutoSizeElement"/>
		protected virtual void UpdateElementBounds()
		{
			if (this.Element != null)
			{
				switch (this.AutoSizeElement)
				{
					case AutoSizeElement.Width:
						this.Element.Width = ClientSize.Width;
						break;
					case AutoSizeElement.Height:
						this.Element.Height = ClientSize.Height;
						break;
					case AutoSizeElement.Both:
						this.Element.Size = ClientSize;
						break;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event.
		/// </summary>
		/// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data. </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Bounds are refreshed on every paint so auto-size follows the client size.
			UpdateElementBounds();
			e.Graphics.SmoothingMode = SmoothingMode;
			e.Graphics.TextRenderingHint = TextRenderingHint;

			if (_eFocus != null)
			{
				// A focus that became invalid is dropped before painting, so no focus rectangle
				// goes to a detached element.
				if (!_eFocus.IsVisible || _eFocus.HostControl == null)
				{
					_eFocus = null;
					Focus(null);
				}
			}

			if (this.Element != null)
			{
				// layout hosted element prior to painting
				_eHosted.Layout(e.Graphics);
				// update mouse tracking
				CheckHover();

				// get element bounds and scroll position (RTL swaps location signes)
				Rectangle rObj = this.Element.Bounds;
				rObj.Location = Point.Empty;
				// A change of content size updates ScrollSize, which can change the client area
				// through the scrollbars. Bounds and layout are then recomputed before drawing.
				if (this.ScrollSize != rObj.Size)
				{
					this.ScrollSize = rObj.Size;
					UpdateElementBounds();
					_eHosted.Layout(e.Graphics);
				}
				Point ptScroll = this.ScrollPosition;

				// RTL
				if (IsRtlScroll)
				{
					ptScroll = new Point(
						-this.ScrollPosition.X + (ClientSize.Width - this.Element.Width),
						this.ScrollPosition.Y);
				}

				Graphics g = e.Graphics;
				Point ptOrigin = GetScrollOrigin();
				// Up to four quadrants are drawn, each with its own scroll offset: the frozen
				// corner (none), the top band (X only), the left band (Y only) and the scrolling
				// body (both). The original clip is restored after each one.
				using (Region r = g.Clip)
				{
					Rectangle rArea;
					if (ptOrigin.X > 0 && ptOrigin.Y > 0)
					{
						rArea = rObj;
						rArea.Size = new Size(ptOrigin.X, ptOrigin.Y);
						RenderArea(rObj, g, rArea, Point.Empty, ptOrigin, r);
					}
					if (ptOrigin.Y > 0)
					{
						rArea = rObj;
						rArea.X = ptOrigin.X;
						rArea.Height = ptOrigin.Y;
						RenderArea(rObj, g, rArea, new Point(ptScroll.X, 0), ptOrigin, r);
					}
					if (ptOrigin.X > 0)
					{
						rArea = rObj;
						rArea.Y = ptOrigin.Y;
						rArea.Width = ptOrigin.X;
						RenderArea(rObj, g, rArea, new Point(0, ptScroll.Y), ptOrigin, r);
					}
					rArea = rObj;
					rArea.Location = ptOrigin;
					RenderArea(rObj, g, rArea, ptScroll, Point.Empty, r);
				}
			}

			// show/hide host controls
			UpdateHostedControls();

			// render parent
			base.OnPaint(e);
		}

		private void RenderArea(Rectangle r, Graphics g, Rectangle clip, Point scrollPosition, Point originPoint, Region originClip)
		{
			Rectangle clipRect = clip;
			// RTL geometry
			if (IsRtlScroll)
			{
				// In RTL, when the content is narrower than the client, the clip moves right by
				// the leftover width. This keeps the content aligned to the right edge.
				if (ClientSize.Width > Element.Width)
				{
					clipRect.Location = new Point(clipRect.X + (ClientSize.Width - Element.Width),
						clipRect.Y);
				}
			}
			g.IntersectClip(clipRect);
			Rectangle rObj = r;
			rObj.Offset(scrollPosition);
			Element.Render(g, rObj);
			RenderFocusRectangle(rObj, g, originPoint);
			g.Clip = originClip;
		}

		private void RenderFocusRectangle(Rectangle r, Graphics g, Point originPoint)
		{
			if (ShowFocusRectangle && Focused && _eFocus != null && _eFocus.ShowFocusRectangle)
			{
				r = GetBounds(_eFocus, false, true);
				Rectangle r1 = _eFocus.GetBounds(this.Element);
				if (g.IsVisible(r))
				{
					// The focus rectangle is drawn only in the quadrant whose frozen band holds
					// the focused element, so it is not drawn twice.
					if (originPoint.X == 0 || originPoint.X > r1.X)
					{
						if (originPoint.Y == 0 || originPoint.Y > r1.Y)
						{
							using (Region reg = g.Clip)
							{
								g.IntersectClip(r);
								ControlPaint.DrawFocusRectangle(g, GetBounds(_eFocus, true, false));
								g.Clip = reg;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.Invalidated"/> event.
		/// </summary>
		protected override void OnInvalidated(System.Windows.Forms.InvalidateEventArgs e)
		{
			CleanHostedControls();
			base.OnInvalidated(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.HandleDestroyed"/> event.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			CleanHostedControls();
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Builds the part of the client area that is scrolled by specified X and Y deltas.
		/// This method is used internally.
		/// </summary>
		/// <param name="dx">Horizontal scroll delta.</param>
		/// <param name="dy">Vertical scroll delta.</param>
		/// <remarks>The returned rectangle excludes the area above/to the left of the value returned by
		/// <see cref="GetScrollOrigin"/> method in the scrolled direction.</remarks>
		protected override Rectangle BuildScrollableRectangle(int dx, int dy)
		{
			Rectangle r = ClientRectangle;
			if (Element != null)
			{
				Point ptOrigin = GetScrollOrigin();

				// Only the axis being scrolled excludes its frozen band, so the frozen rows or
				// columns are not blitted.
				if (dx != 0)
				{
					r.X += ptOrigin.X;
					r.Width -= ptOrigin.X;
				}
				if (dy != 0)
				{
					r.Y += ptOrigin.Y;
					r.Height -= ptOrigin.Y;
				}
			}
			return r;
		}

		/// <summary>
		/// Rescales all physical constants to given DPI scale.
		/// </summary>
		/// <param name="deviceDpiOld">The old dpi scale to scale from</param>
		/// <param name="deviceDpiNew">The new dpi scale to scale to</param>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			// The element tree is rescaled together with the control's own constants.
			this.Element?.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		}

		void IView.Update()
		{
			this.Update();
		}
	}
}
