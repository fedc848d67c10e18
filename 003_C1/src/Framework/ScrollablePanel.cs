using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents a <see cref="BasePanel"/> that can host a large content 
	/// element and provide scroll bars to allow the user to scroll the content
	/// into view.
	/// </summary>
	/// <remarks>The <see cref="ScrollablePanel"/> does not use scroll bars.
	/// To add scroll bars, use the <see cref="ScrollBarPanel"/>.
	/// </remarks>
	/// 
	/// <include file='Doc/Overviews.xml' path='Overview/Clone/*'/>
	public class ScrollablePanel : BasePanel
	{
		Point _scrollPosition;
		Point _scrollLimit;
		bool _inRecursion;

		//--------------------------------------------------------------------
		#region ** ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollablePanel"/> class.
		/// </summary>
		/// <param name="s">
		/// The <see cref="Style"/> used to draw the <see cref="ScrollablePanel"/>'s borders and background.
		/// </param>
		public ScrollablePanel(Style s)
			: base(s)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollablePanel"/> class.
		/// </summary>
		public ScrollablePanel()
			: this(null)
		{
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** overrides

		/// <summary>
		/// Updates the <see cref="ScrollablePanel"/> layout.
		/// </summary>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				// layout children
				LayoutChildren(g);

				// auto-size to children
				if (AutoSize && this.ContentElement != null)
				{
					SizeToContent(g, true, this.ContentElement.Size);
				}

				// adjust scroll limit
				Point scrollLimit = Point.Empty;
				bool rtl = RightToLeft;
				var rc = ContentBounds;
				var location = rc.Location;
				// In right-to-left mode children are anchored to the right edge and the X scroll
				// offset is measured from there.
				location.X += (rtl ? rc.Width - ScrollPosition.X : ScrollPosition.X);
				location.Y += ScrollPosition.Y;
				foreach (Element e in Children)
				{
					e.Location = rtl ? new Point(location.X - e.Width, location.Y) : location;
					// Scroll limits are zero or negative: the amount content overflows the visible
					// area, e.g. 500-high content in a 200-high panel gives -300.
					scrollLimit.X = Math.Min(scrollLimit.X, rc.Width - e.Width);
					scrollLimit.Y = Math.Min(scrollLimit.Y, rc.Height - e.Height);
				}
				_scrollLimit = scrollLimit;

				// re-apply scroll position to make sure it's within limits
				var scrollPosition = ScrollPosition;
				// Re-assigning the position clamps it to the new limits.
				ScrollPosition = scrollPosition;
				// If clamping moved the position, layout runs once more with the new offset;
				// _inRecursion stops this from repeating without end.
				if (!_inRecursion && ScrollPosition != scrollPosition)
				{
					_inRecursion = true;
					this.Layout(g);
					_inRecursion = false;
				}
				else
				{
					// done with layout
					this.SetDirty(false);
				}
			}
		}

		/// <summary>
		/// Handles the MouseWheel event.
		/// </summary>
		/// <param name="e"></param>
		public override bool OnMouseWheel(MouseEventArgs e)
		{
			// calculate delta
			double delta = (double)e.Delta / SystemInformation.MouseWheelScrollDelta * SystemInformation.MouseWheelScrollLines;

			// accelerate when shift key is pressed
			if ((Control.ModifierKeys & Keys.Shift) != 0)
				delta *= 10;

			// modify scroll position to make this panel's layout dirty
			var scrollPosition = ScrollPosition;
			// Control turns wheel scrolling horizontal.
			if ((Control.ModifierKeys & Keys.Control) != 0)
			{
				scrollPosition.X += (int)(delta * 10);
			}
			else
			{
				scrollPosition.Y += (int)(delta * 10);
			}
			if (scrollPosition != this.ScrollPosition)
			{
				ScrollPosition = scrollPosition;
				// Returns true only if the requested position survived clamping, so a wheel at the
				// limit is reported as unhandled.
				if (scrollPosition == ScrollPosition) // make sure we scrolled
				{
					return true;
				}
			}

			// not scrolled
			return false;
		}
		/// <summary>
		/// Renders the element contents into a graphics object.
		/// </summary>
		/// <param name="g">Graphics object used to render.</param>
		/// <param name="rect">Bounds used to render.</param>
		public override void Render(Graphics g, Rectangle rect)
		{
			// scroll graphics when rendering
			if (this.ContentElement != null && this.ScrollPosition != Point.Empty)
			{
				// A non-empty scroll origin marks a frozen area of the content that must stay
				// fixed while the rest scrolls.
				var scrollOrigin = this.ContentElement.GetScrollOrigin();
				if (scrollOrigin != Point.Empty)
				{
					// get scroll position, offset (if rtl)
					Point scrollPos = this.ScrollPosition;
					// In right-to-left mode the X position is mirrored against the scroll limit.
					if (RightToLeft)
						scrollPos.X = _scrollLimit.X - this.ScrollPosition.X;

					// get origin
					var rcOrg = this.ContentElement.Bounds;
					rcOrg.Location = rect.Location;
					var region = g.Clip;

					// render at ctlPos-scrollPos
					Point ctlPos = default(Point);
					ctlPos.Offset(scrollOrigin);
					ctlPos.Offset(rect.Location);
					if (RightToLeft && rcOrg.Width < rect.Width)
					{
						scrollPos.X += rect.Width - rcOrg.Width;
						ctlPos.X += scrollPos.X;
					}
					// scroll x & y off-screen
					if (scrollOrigin.X > 0 && scrollOrigin.Y > 0)
					{
						// top/right rect
						Rectangle rcClip, rcRender;
						rcClip = rcRender = rcOrg;
						rcClip.Size = new Size(ctlPos.X, ctlPos.Y);
						g.IntersectClip(rcClip);
						this.ContentElement.Render(g, rcRender);
						g.Clip = region;
					}

					// scroll y only
					if (scrollOrigin.Y > 0)
					{
						// right rect
						Rectangle rcClip, rcRender;
						rcClip = rcRender = rcOrg;
						rcClip.X = ctlPos.X;
						rcClip.Height = ctlPos.Y;
						g.IntersectClip(rcClip);
						rcRender.Offset(scrollPos.X, 0);
						this.ContentElement.Render(g, rcRender);
						g.Clip = region;
					}

					// scroll x only
					if (scrollOrigin.X > 0)
					{
						// bottom rect
						Rectangle rcClip, rcRender;
						rcClip = rcRender = rcOrg;
						rcClip.Y = ctlPos.Y;
						rcClip.Width = ctlPos.X;
						g.IntersectClip(rcClip);
						rcRender.Offset(0, scrollPos.Y);
						this.ContentElement.Render(g, rcRender);
						g.Clip = region;
					}

					// no scroll
					Rectangle rcRender2 = rcOrg;
					// The remaining area below and after the origin scrolls both ways; the clip is
					// restored after each pass so passes do not clip each other.
					Rectangle rcClip2 = new Rectangle(ctlPos.X, ctlPos.Y, rect.Width - scrollOrigin.X, rect.Height - scrollOrigin.Y);
					g.IntersectClip(rcClip2);
					rcRender2.Offset(scrollPos);
					this.ContentElement.Render(g, rcRender2);
					g.Clip = region;
					return;
				}
			}

			// render normally
			base.Render(g, rect);
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** object model

		/// <summary>
		/// Gets or sets the current scroll position.
		/// </summary>
		public Point ScrollPosition
		{
			get
			{
				return _scrollPosition;
			}
			set
			{
				// limit range
				value.X = Math.Min(0, Math.Max(value.X, _scrollLimit.X));
				value.Y = Math.Min(0, Math.Max(value.Y, _scrollLimit.Y));

				// save new value
				if (value != _scrollPosition)
				{
					_scrollPosition = value;
					OnScrollPositionChanged(EventArgs.Empty);
					// Setting the position marks layout dirty so children are re-positioned at the
					// new offset.
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the element that represents the panel's contents.
		/// </summary>
		/// <remarks>
		/// Assigning a new element to this property causes any
		/// other elements previously added to the <see cref="Element.Children"/>
		/// collection to be removed.
		/// </remarks>
		public Element ContentElement
		{
			get
			{
				// The content element is always the first child.
				return Children.Count > 0 ? Children[0] : null;
			}
			set
			{
				// Assigning content removes all existing children, including null assignments,
				// which leave the panel empty.
				Children.Clear();
				if (value != null)
				{
					Children.Add(value);
				}
			}
		}
		/// <summary>
		/// Scrolls the <see cref="ScrollablePanel"/> so that the specified element becomes visible.
		/// </summary>
		/// <param name="e">Element to scroll into view.</param>
		public void ScrollIntoView(Element e)
		{
			if (e != null)
			{
				var r = e.GetBounds(this);
				ScrollIntoView(r);
			}
		}
		/// <summary>
		/// Scrolls the <see cref="ScrollablePanel"/> so that the specified rectangle (in the panel's
		/// <see cref="ContentElement"/> coordinates) becomes visible.
		/// </summary>
		/// <param name="r">Rectangle to scroll into view.</param>
		public void ScrollIntoView(Rectangle r)
		{
			var content = ContentElement;
			var origin = content != null ? content.GetScrollOrigin() : Point.Empty;
			var rc = ContentBounds;
			if (origin != Point.Empty)
			{
				// The frozen area at the scroll origin is excluded, so the target is brought into
				// the part that actually scrolls.
				rc = new Rectangle(origin.X, origin.Y, rc.Width - origin.X, rc.Height - origin.Y);
			}
			Point offset = Point.Empty;

			// check bottom
			if (r.Bottom > rc.Bottom)
			{
				offset.Y = rc.Bottom - r.Bottom;
			}
			//check top
			if (r.Top + offset.Y < rc.Top)
			{
				offset.Y = rc.Top - r.Top;
			}

			if (!RightToLeft)
			{
				// check right
				if (r.Right > rc.Right)
				{
					offset.X = rc.Right - r.Right;
				}
				// check left
				if (r.Left + offset.X < rc.Left)
				{
					offset.X = rc.Left - r.Left;
				}
			}
			else
			{
				// check left
				if (r.Left < rc.Left)
				{
					// In right-to-left mode the X offset sign is reversed because scrolling moves
					// content the other way.
					offset.X = r.Left - rc.Left;
				}
				// check right
				if (r.Right - offset.X > rc.Right)
				{
					offset.X = r.Right - rc.Right;
				}
			}

			if (offset != Point.Empty)
			{
				// The offset is relative, so it is added to the current position before clamping
				// by the setter.
				offset.Offset(ScrollPosition);
				ScrollPosition = offset;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the Scroll Bar for this panel has smooth scrolling enabled.
		/// </summary>
		/// <remarks>
		/// The ScrollBar property in a ScrollablePanel is available only if the panel it is added to a ScrollBarPanel.
		/// </remarks>
		public bool SmoothScrolling
		{
			get
			{
				// Smooth scrolling exists only when this panel sits inside a ScrollBarPanel;
				// otherwise it reads false and setting it does nothing.
				var p = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				return p != null ? p.ScrollBarVertical.SmoothScrolling : false;
			}
			set
			{
				var p = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
				if (p != null)
				{
					p.ScrollBarVertical.SmoothScrolling = p.ScrollBarHorizontal.SmoothScrolling = value;
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="ScrollPosition"/> has changed.
		/// </summary>
		public event EventHandler ScrollPositionChanged;

		// raise ScrollPositionChanged event
		protected void OnScrollPositionChanged(EventArgs e)
		{
			if (ScrollPositionChanged != null)
			{
				ScrollPositionChanged(this, e);
			}
		}

		#endregion
	}
}
