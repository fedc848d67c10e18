using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents a <see cref="BasePanel"/> that can host a large content 
	/// element and provides scroll bars so the user can bring content into view.
	/// </summary>
	/// <remarks>
	/// This is a different than <see cref="ScrollablePanel"/> in that it deals
	/// with <see cref="ScrollBarElement"/>s rather than just applying an offset
	/// to paint the element's content.
	/// </remarks>
	/// 
	/// <include file='Doc/Overviews.xml' path='Overview/Clone/*'/>
	public class ScrollBarPanel : BasePanel
	{
		//--------------------------------------------------------------------
		#region ** fields

		ScrollBars _scrollBars = ScrollBars.Both;
		/// <summary>
		/// -1 means no explicit button size is set.
		/// </summary>
		int _buttonSize = -1;
		bool _forceScrollBars = false;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollBarPanel"/> class.
		/// </summary>
		/// <param name="style">The <see cref="Style"/> used to draw the panel's borders and background.</param>
		/// <remarks>
		/// The <see cref="ScrollBars"/> property specifies which scroll bars should have
		/// visible scroll buttons (by default, both horizontal and vertical
		/// scroll bars are shown).
		/// </remarks>
		public ScrollBarPanel(Style style)
			: base(style)
		{
			// Child order is fixed: index 0 content panel, 1 vertical bar, 2 horizontal bar; the
			// accessors below depend on it.
			Children.Add(new ScrollablePanel());
			Children.Add(new ScrollBarElement(false));
			Children.Add(new ScrollBarElement(true));

			// hook up events
			ScrollablePanel.ScrollPositionChanged += new EventHandler(scrollablePanel_ScrollPositionChanged);
			ScrollBarVertical.ValueChanged += new EventHandler(scrollBar_ValueChanged);
			ScrollBarHorizontal.ValueChanged += new EventHandler(scrollBar_ValueChanged);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollBarPanel"/> class
		/// without styling information.
		/// </summary>
		public ScrollBarPanel()
			: this(null)
		{
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** object model

		/// <summary>
		/// Gets or sets a value indicating whether the panel should have horizontal scroll
		/// bars, vertical scroll bars, both, or none.
		/// </summary>
		public ScrollBars ScrollBars
		{
			get
			{
				return _scrollBars;
			}
			set
			{
				if (_scrollBars != value)
				{
					_scrollBars = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the panel should show
		/// scroll bars even when none are actually required.
		/// </summary>
		public bool ForceScrollBars
		{
			get
			{
				return _forceScrollBars;
			}
			set
			{
				if (_forceScrollBars != value)
				{
					_forceScrollBars = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the dimension of the scroll bar's buttons.
		/// </summary>
		/// <remarks>
		/// By default, the size of each scroll button is equal to the width of a vertical
		/// scroll bar (or the height of a horizontal one),
		/// as returned by <see cref="SystemInformation.VerticalScrollBarWidth"/>
		/// and <see cref="SystemInformation.HorizontalScrollBarHeight"/> respectively.
		/// You can specify a different size in this property.
		/// </remarks>
		public int ButtonSize
		{
			get
			{
				return _buttonSize;
			}
			set
			{
				if (_buttonSize != value)
				{
					_buttonSize = value;
					SetDirty();
				}
			}
		}
		/// <summary>
		/// Gets the <see cref="ScrollablePanel"/> used to host the content in this panel.
		/// </summary>
		public ScrollablePanel ScrollablePanel
		{
			get { return Children[0] as ScrollablePanel; }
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
			get { return this.ScrollablePanel.ContentElement; }
			set { this.ScrollablePanel.ContentElement = value; }
		}
		/// <summary>
		/// Gets the element that represents the vertical scroll bar.
		/// </summary>
		/// <remarks>
		/// Use this element's ZoomFactor property and the panel's ButtonSize
		/// property to modify the size of the scroll bar.
		/// </remarks>
		public ScrollBarElement ScrollBarVertical
		{
			get { return Children[1] as ScrollBarElement; }
		}
		/// <summary>
		/// Gets the element that represents the horizontal scroll bar.
		/// </summary>
		/// <remarks>
		/// Use this element's ZoomFactor property and the panel's ButtonSize
		/// property to modify the size of the scroll bar.
		/// </remarks>
		public ScrollBarElement ScrollBarHorizontal
		{
			get { return Children[2] as ScrollBarElement; }
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** overrides

		/// <summary>
		/// Updates the <see cref="ScrollBarPanel"/> layout.
		/// </summary>
		/// <remarks>
		/// The ScrollBarPanel lays itself out so that the <see cref="ScrollBarElement"/>s
		/// and the <see cref="ScrollablePanel"/> together occupy all the available
		/// space. The ScrollBarElement dimensions (height and width) should not be
		/// modified: layout overrides those.
		/// To modify the scroll bar size, modify the scroll bar's <see cref="ScrollBarElement.ZoomFactor"/>
		/// property.
		/// </remarks>
		public override void Layout(Graphics g)
		{
			// check layout
			if (IsDirty)
			{
				// get parts of the panel
				var content = this.ScrollablePanel;
				var sbH = this.ScrollBarHorizontal;
				var sbV = this.ScrollBarVertical;

				// apply overridden button size
				sbH.ButtonSize = sbV.ButtonSize = ButtonSize;

				// layout our container using a big default content (for AutoSize=true)
				SetSize(200, 200);

				// layout scrollable panel
				content.Layout(g);

				// get content size
				var contentSize = Size.Empty;
				if (this.ContentElement != null)
				{
					contentSize = this.ContentElement.Size;
					if (AutoSize)
					{
						var rc = new Rectangle(Point.Empty, contentSize);
						rc = RenderStyle.Inflate(rc);
						SetSizeToContent(rc.Width, rc.Height, false);
					}
				}

				// update scroll bar & button sizes
				sbV.SetWidth((int)(SystemInformation.VerticalScrollBarWidth * sbV.ZoomFactor + 0.5f));
				sbH.SetHeight((int)(SystemInformation.HorizontalScrollBarHeight * sbH.ZoomFactor + 0.5f));

				// update scrollbars layout to display the content panel
				// occupying the what is left over
				UpdateScrollbarsLayout(contentSize);

				// set location of children in the stack
				foreach (Element child in Children)
				{
					child.Layout(g);
				}

				// recalculate layout if content size has changed
				// (very common when the vertical scroll bar appears)
				if (this.ContentElement != null)
				{
					// Laying out the children can change the content size, for example once a bar
					// takes space, so bars are recomputed and children laid out again.
					if (contentSize.Width != this.ContentElement.Size.Width || contentSize.Height != this.ContentElement.Size.Height)
					{
						UpdateScrollbarsLayout(this.ContentElement.Size);
						foreach (Element child in Children)
						{
							child.Layout(g);
						}
					}
				}

				// done
				SetDirty(false);
			}
		}

		// updates the layout of the scroll bar area based on content size
		void UpdateScrollbarsLayout(Size contentSize)
		{
			// get parts of the panel
			var content = this.ScrollablePanel;
			var sbH = this.ScrollBarHorizontal;
			var sbV = this.ScrollBarVertical;
			bool rtl = RightToLeft;

			// assume no horizontal scroll bar (define panel area)
			var rcPanel = this.ContentBounds;

			// check if we need vertical scroll bar
			bool vNeeded = false;
			if (ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Vertical)
			{
				// The vertical bar is decided first on the full panel height.
				vNeeded = contentSize.Height > rcPanel.Height || ForceScrollBars;
			}
			if (vNeeded) // reduce panel area
			{
				if (rtl)
				{
					rcPanel.X += sbV.Width;
				}

				rcPanel.Width -= sbV.Width; ;
			}
			sbV.Visible = vNeeded;
			// A bar forced visible by ForceScrollBars is disabled when the content fits.
			sbV.Enabled = contentSize.Height > rcPanel.Height;

			// check if we need horizontal scroll bar
			bool hNeeded = false;
			if (ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Horizontal)
			{
				hNeeded = contentSize.Width > rcPanel.Width || ForceScrollBars;
			}
			if (hNeeded) // reduce panel area
			{
				rcPanel.Height -= sbH.Height;
				// A horizontal bar shrinks the height, which can make a vertical bar needed that
				// was not before; only with ScrollBars.Both is it added then.
				if (!vNeeded && contentSize.Height > rcPanel.Height && ScrollBars == ScrollBars.Both)
				{
					if (rtl)
					{
						rcPanel.X += sbV.Width;
					}

					rcPanel.Width -= sbV.Width; ;
					sbV.Visible = true;
					sbV.Enabled = true;
				}
			}
			sbH.Visible = hNeeded;
			sbH.Enabled = contentSize.Width > rcPanel.Width;

			// set panel size
			content.Location = rcPanel.Location;
			content.Size = rcPanel.Size;

			// size and locate vertical scroll bar
			sbV.Height = rcPanel.Height;
			if (!rtl)
			{
				sbV.Location = new Point(rcPanel.Right, rcPanel.Y);
			}
			else
			{
				sbV.Location = new Point(rcPanel.X - sbV.Width, rcPanel.Y);
			}

			// size and locate horizontal scroll bar
			sbH.Width = rcPanel.Width;
			sbH.Location = new Point(rcPanel.X, rcPanel.Bottom);

			// calculate scroll bar limits
			sbV.Maximum = Math.Max(0, contentSize.Height - rcPanel.Height);
			sbH.Maximum = Math.Max(0, contentSize.Width - rcPanel.Width);
		}
		/// <summary>
		/// Clones this <see cref="ScrollBarPanel"/> element if possible.
		/// </summary>
		/// <returns>A copy of this element.</returns>
		public override Element Clone()
		{
			// The base clone copies handlers bound to the original panel, so they are swapped for
			// ones bound to the clone.
			var clone = (ScrollBarPanel)base.Clone();
			clone.ScrollablePanel.ScrollPositionChanged -= new EventHandler(scrollablePanel_ScrollPositionChanged);
			clone.ScrollBarVertical.ValueChanged -= new EventHandler(scrollBar_ValueChanged);
			clone.ScrollBarHorizontal.ValueChanged -= new EventHandler(scrollBar_ValueChanged);
			clone.ScrollablePanel.ScrollPositionChanged += new EventHandler(clone.scrollablePanel_ScrollPositionChanged);
			clone.ScrollBarVertical.ValueChanged += new EventHandler(clone.scrollBar_ValueChanged);
			clone.ScrollBarHorizontal.ValueChanged += new EventHandler(clone.scrollBar_ValueChanged);
			return clone;
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** event handlers

		void scrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
		{
			var pos = this.ScrollablePanel.ScrollPosition;
			// Panel positions are negative while bar values are positive, hence the sign change in
			// both directions.
			ScrollBarHorizontal.Value = -pos.X;
			ScrollBarVertical.Value = -pos.Y;
		}
		void scrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.ScrollablePanel.ScrollPosition = new Point(-ScrollBarHorizontal.Value, -ScrollBarVertical.Value);
		}

		#endregion
	}
}
