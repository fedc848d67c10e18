namespace C1.Framework
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	/// <summary>
	/// Base element node.
	/// <para>You should override at least the <see cref="RenderContent(Graphics,Rectangle)"/>, and
	/// <see cref="Layout()"/> methods to create custom element.</para>
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Element
	{
		private int _lastDPI = DEFAULT_DPI;
		private const int DEFAULT_DPI = 96;
        private static readonly ImageAttributes DisabledImageAttr;
        [CLSCompliant(false)]
		protected Element _parent;
        [CLSCompliant(false)]
        protected Rectangle _bounds;
        [CLSCompliant(false)]
        protected Style _style;
        [CLSCompliant(false)]
        protected ElementFlags _flags;

        /// <summary>
        /// It retrieves thread identifier of the creating thread. 
        /// </summary>
        /// <param name="hWnd">Handle to window.</param>
        /// <param name="lpdwProcessId">Address of a value to receive the process ID, or <see langword="null" />.</param>
        /// <returns>The return value is the thread identifier.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true)]
        internal static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int lpdwProcessId);

        /// <summary>
        /// It retrieves the handle to the foreground window. 
        /// </summary>
        /// <returns>The return value is the handle to the foreground window.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true)]
        internal static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Element's flags.
        /// </summary>
        [Flags]
        public enum ElementFlags
        {
            /// <summary>Element was changed. Re-layout is needed.</summary>
            Dirty = 0x0001,
            /// <summary>Element is visible.</summary>
            Visible = 0x0002,
            /// <summary>Auto calculate width.</summary>
            AutoWidth = 0x0004,
            /// <summary>Auto calculate height.</summary>
            AutoHeight = 0x0008,
            /// <summary>Element is logically Enabled (Disabled Style can be applied).</summary>
            Enabled = 0x0010,
            /// <summary>Element can receive mouse events.</summary>
            HitTestable = 0x0020,
            /// <summary>Element can receive input focus.</summary>
            Focusable = 0x0040,
            /// <summary>Show focus rectangle when focused. Note <see cref="Focusable"/> flag should also be enabled.</summary>
            ShowFocus = 0x0080,
            /// <summary>Whether element can be tabbed when <see cref="Focusable"/> is enabled.</summary>
            TabStop = 0x0100,
            /// <summary>Element is hot - does not affect <see cref="Enabled"/> property.</summary>
            Hot = 0x0200,
            /// <summary>Element is pressed (simulated state).</summary>
            Pressed = 0x0400,
            /// <summary>Depending on this flag, the Hot state will be applied on this element without affecting parent elements, or all their ancestors will get Hot state too.
            /// <para>Default is unset, thus the Hot state affects ancestors as well.</para></summary>
            Isolated = 0x0800,
            /// <summary>Layout horizontally if applicable.</summary>
            Horizontal = 0x1000,
            /// <summary>Element is displayed right-to-left.</summary>
            RightToLeft = 0x2000,
            /// <summary>Set this element's RTL to client's Parent's property value.</summary>
            InheritedRtl = 0x4000,
            /// <summary>Element has been validated.</summary>
            Validated = 0x8000
        }

        /// <summary>
        /// Line break types.
        /// </summary>
        [Flags]
        public enum LineBreak
        {
            /// <summary>None line-breaks.</summary>
            None = 0x0,
            /// <summary>Line break before the element.</summary>
            Before = 0x1,
            /// <summary>Line break after the element.</summary>
            After = 0x2
        }
        
        /// <summary>
        /// Static constructor.
        /// </summary>
        static Element()
		{
			// The matrix turns every pixel into a gray level: each output channel gets the same
			// weighted sum of R, G and B. It also multiplies alpha by 0.6, so disabled images look
			// gray and faded.
			var matrix = new ColorMatrix(new[] {
									   new[] { .299f, .299f, .299f, 0f, 0f },
									   new[] { .587f, .587f, .587f, 0f, 0f },
									   new[] { .114f, .114f, .114f, 0f, 0f },
									   new[] { 0f, 0f, 0f, .6f, 0f },
									   new[] { 0f, 0f, 0f, 0f, 1f }
								   });
			DisabledImageAttr = new ImageAttributes();
			// No color key is set, so no color becomes transparent. Only the matrix changes the
			// pixels.
			DisabledImageAttr.ClearColorKey();
			DisabledImageAttr.SetColorMatrix(matrix);
		}

		/// <summary>
		/// Instanitiates an element with the specified <paramref name="style"/>.
		/// </summary>
		/// <param name="style">Rendering <see cref="Style"/>.</param>
		public Element(Style style)
		{
			Style = style;
	
			SetFlags(ElementFlags.Visible | ElementFlags.AutoWidth | ElementFlags.AutoHeight | ElementFlags.Enabled | ElementFlags.ShowFocus |
					 ElementFlags.TabStop | ElementFlags.InheritedRtl | ElementFlags.Validated, true);
		}

		/// <summary>
		/// Instanitiates an element with the default style.
		/// </summary>
		public Element() : this(null)
		{
		}

		/// <summary>
		/// Gets a reference to the parent <see cref="Element"/>. May be null.
		/// </summary>
		public Element Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Gets the root <see cref="Element"/> node of this element, generally
		/// the <see cref="Layout"/> node.
		/// </summary>
		public Element Root
		{
			get
			{
				Element e = this;
				while (e.Parent != null)
					e = e.Parent;
				return e;
			}
		}

		/// <summary>
		/// Reference to the current style.
		/// </summary>
		public Style Style
		{
			get
			{
				return _style;
			}
			set
			{
				if (value != _style)
				{
					// Store the old style
					Style oldStyle = GetRenderStyle();
					// When the previous style drew a shadow, the area is invalidated before the
					// switch, because the shadow lies outside what the new style will repaint.
					if ((oldStyle != null) && oldStyle.Shadow)
					{
						// Remove the shadow
						Invalidate();
					}
					_style = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the current style used by this element.
		/// </summary>
		public Style RenderStyle
		{
			get
			{
                var s = GetRenderStyle();
				if (s == null)
					s = Style.DefaultStyle;
				// The right-to-left flag is written onto the returned style, which may be the
				// shared default style. Callers read it straight away.
				s.RightToLeft = (_flags & ElementFlags.RightToLeft) != 0;
				return s;
			}
		}

		/// <summary>
		/// Gets the style used for rendering base on the element state. This method doesn't
		/// set the right-to-left property.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Style GetRenderStyle()
		{
			// State variants apply only to styles without an Owner. Owned styles are resolved
			// through DynamicStyle instead. The order sets the priority: disabled wins over
			// hot-and-pressed, then pressed, then hot. A missing variant falls through to the base
			// style.
			if ((_style != null) && (_style.Owner == null))
			{ //for easier style detecting
				if ((_style.Disabled != null) && !IsEnabled)
					return _style.Disabled;
				if ((_style.HotPressed != null) && IsHot && IsPressed)
					return _style.HotPressed;
				if (IsPressed && (_style.Pressed != null))
					return _style.Pressed;
				if (IsHot && (_style.Hot != null))
					return _style.Hot;
			}
			return _style;
		}

		internal void UpdateStyle(DynamicStyle ds)
		{
			UpdateStyle(ds, this);
		}

		/// <summary>
		/// Update the dynamic style attributes.
		/// </summary>
		/// <param name="ds">Property array object.</param>
		/// <param name="targetElement">Element initiating the Update request.</param>
		protected virtual bool UpdateStyle(DynamicStyle ds, Element targetElement)
		{
			return (_parent != null) && _parent.UpdateStyle(ds, targetElement);
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Element"/> should be displayed.
		/// <para>Element can be visible, while its Parent is hidden.</para>
		/// <seealso cref="IsVisible"/>
		/// </summary>
		public bool Visible
		{
			get
			{
				return GetFlags(ElementFlags.Visible);
			}
			set
			{
				if (SetFlags(ElementFlags.Visible, value))
				{
					// A hidden element cannot stay hot, so the flag is cleared as soon as
					// visibility turns off.
					if (!Visible)
						SetFlags(ElementFlags.Hot, false);
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets whether the <see cref="Element"/> or any of its ancestor should be displayed.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				for (Element e = this; e != null; e = e.Parent)
				{
					if (!e.Visible)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets or set whether the <see cref="Element"/> is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return GetFlags(ElementFlags.Enabled);
			}
			set
			{
				if (SetFlags(ElementFlags.Enabled, value))
				{
					// Disabling clears Hot on the element and on all of its descendants.
					// Re-enabling while no mouse button is held asks the view to recheck hover,
					// but only if its root is already laid out, so a cursor resting over the
					// element turns it hot again.
					if (!Enabled)
					{
						// Disabled controls should never be HOT.
						TurnHotOff(this);
					}
					else if (Control.MouseButtons == MouseButtons.None)
					{
						var v = HostControl as IView;
						if ((v != null) && !v.Element.IsDirty)
							v.CheckHover();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets whether this element is enabled, taking the parents 'Enabled' into account.
		/// </summary>
		public virtual bool IsEnabled
		{
			get
			{
				// Enabled only if this element and every ancestor are enabled. A root with no
				// parent depends on its own flag only.
				return (Enabled && ((Parent == null) || Parent.IsEnabled));
			}
		}

		/// <summary>
		/// Gets or sets whether element can be tested For mouse click.
		/// </summary>
		public bool HitTestable
		{
			get
			{
				return GetFlags(ElementFlags.HitTestable);
			}
			set
			{
				SetFlags(ElementFlags.HitTestable, value);
			}
		}

		/// <summary>
		/// Gets or sets whether element can receive input focus.
		/// </summary>
		public bool Focusable
		{
			get
			{
				return GetFlags(ElementFlags.Focusable);
			}
			set
			{
				SetFlags(ElementFlags.Focusable, value);
			}

		}

		/// <summary>
		/// Gets whether element can receive input focus, taking the parents 'Focusable' into account.
		/// <para>Element can not receive inpul focus if it or any of its parents are invisible or disabled.</para>
		/// </summary>
		public bool IsFocusable
		{
			get
			{
				if (!Focusable)
					return false;
				// The loop starts at this element, so its own Enabled and Visible flags are
				// checked too, not only its ancestors'.
				for (Element e = this; e != null; e = e.Parent)
					if (!e.Enabled || !e.Visible)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="RightToLeft"/> property should be inherited from its parent.
		/// </summary>
		public bool InheritedRtl
		{
			get
			{
				return GetFlags(ElementFlags.InheritedRtl);
			}
			set
			{
				// Turning inheritance back on copies the parent's current right-to-left value at
				// once. Turning it off keeps the current value.
				if (SetFlags(ElementFlags.InheritedRtl, value) && value && (_parent != null))
					InnerSetRtl(_parent.RightToLeft);
			}
		}

		/// <summary>
		/// Gets or sets whether the the <see cref="Element"/> should be displayed right-to-left.
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				return GetFlags(ElementFlags.RightToLeft);
			}
			set
			{
				// An explicit value ends inheritance, so later changes to the parent no longer
				// overwrite it.
				SetFlags(ElementFlags.InheritedRtl, false);
				InnerSetRtl(value);
			}
		}

		private void InnerSetRtl(bool value)
		{
			// The change spreads only when the flag actually changed. It reaches only children
			// that inherit, and they pass it on to their own inheriting children.
			if (SetFlags(ElementFlags.RightToLeft, value))
			{
				OnRightToLeftChanged();
				var ch = Children;
				if (ch != null)
				{
					for (int i = ch.Count - 1; i >= 0; i--)
					{
						var e = ch[i];
						if ((e != null) && e.InheritedRtl)
							e.InnerSetRtl(value);
					}
				}
			}
		}

		/// <summary>
		/// Called when the <see cref="RightToLeft"/> property changes.
		/// </summary>
		protected virtual void OnRightToLeftChanged()
		{
			SetDirty();
		}

		/// <summary>
		/// Gets or sets whether the function rectangle should be displayed when element has focus.
		/// </summary>
		public bool ShowFocusRectangle
		{
			get
			{
				return GetFlags(ElementFlags.ShowFocus);
			}
			set
			{
				SetFlags(ElementFlags.ShowFocus, value);
			}
		}

		/// <summary>
		/// Attempt to focus this element.
		/// </summary>
		/// <returns></returns>
		public bool Focus()
		{
			var v = HostControl as IView;
			if (v == null)
				return false;
			return v.Focus(this);
		}

		/// <summary>
		/// Gets whether element has input focus.
		/// </summary>
		public bool Focused
		{
			get
			{
                // False while the host view does not have focus, even if this element is the
                // view's focused element.
                if (!(HostControl is IView v) || !v.Focused)
					return false;
#pragma warning disable CA1508
                return v.FocusedElement == this;
#pragma warning restore CA1508
            }
		}

		/// <summary>
		/// Gets whether element or one of its children has input focus.
		/// </summary>
		public bool ContainsFocus
		{
			get
			{
				var v = HostControl as IView;
				// Walks up from the focused element, so the test is true for this element and for
				// any ancestor of the focused one.
				if ((v != null) && v.Focused)
					for (Element e = v.FocusedElement; e != null; e = e.Parent)
						if (e == this)
							return true;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether element has passed validation.
		/// </summary>
		public bool Validated
		{
			get
			{
				return GetFlags(ElementFlags.Validated);
			}
			set
			{
				SetFlags(ElementFlags.Validated, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the element should be displayed using the 'hot' visual style.
		/// </summary>
		public bool IsHot
		{
			get
			{
				return GetFlags(ElementFlags.Hot);
			}
			set
			{
				// Hot spreads up the ancestor chain and stops after the first element that has the
				// Isolated flag. Ancestors repaint only if their style reacts to hot, through an
				// Owner or a Hot variant.
				if (value != IsHot)
				{
					for (Element e = this; e != null; e = e.Parent)
					{
						if (e.SetFlags(ElementFlags.Hot, value))
						{
							Style s = e.Style;
							if ((s != null) && ((s.Owner != null) || (s.Hot != null)))
								e.Invalidate();
						}
						if (e.GetFlags(ElementFlags.Isolated))
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the element should be displayed using the 'pressed' visual style.
		/// It is usually set by the framework to reflect element becomes pressed.
		/// </summary>
		public bool IsPressed
		{
			get
			{
				return GetFlags(ElementFlags.Pressed);
			}
			set
			{
				// Unlike Hot, Pressed never spreads to ancestors.
				if (SetFlags(ElementFlags.Pressed, value) && (Style != null) && ((Style.Owner != null) || (Style.Pressed != null)))
					Invalidate();
			}
		}

		/// <summary>
		/// System <see cref="Rectangle"/> in pixels, relative to parent.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				if (value != _bounds)
				{
					_bounds = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Bounds size.
		/// </summary>
		public Size Size
		{
			get
			{ return _bounds.Size; }
			set
			{
				Width = value.Width;
				Height = value.Height;
			}
		}

		/// <summary>
		/// Gets the bounds of the element, relative to the specified ancestor. Does not take scroll position into account.
		/// </summary>
		/// <param name="ancestor">Reference element to measure relatively.</param>
		/// <returns></returns>
		public Rectangle GetBounds(Element ancestor)
		{
			return GetBounds(ancestor, false, false);
		}

		/// <summary>
		/// Gets the bounds of the element, relative to the specified ancestor. Does not take scroll position into account.
		/// </summary>
		/// <param name="ancestor">Reference element to measure relatively.</param>
		/// <param name="contentArea">Whether the element <see cref="Padding"/> and <see cref="Border"/> should be taken into account.</param>
		/// <param name="clip">Whether the bounds are clipped to parent content area.</param>
		/// <returns>The bounds, or an empty rectangle if the ancestor element is not found.</returns>
		public Rectangle GetBounds(Element ancestor, bool contentArea, bool clip)
		{
			Rectangle r = Bounds;
			// For content bounds, padding and border are removed first. The rectangle is then
			// moved into each ancestor's space in turn.
			if (contentArea) r = RenderStyle.Deflate(r);
			Element e = this;
			// Passing null walks up to the root, so the result is in the root's coordinates. A
			// non-null ancestor that is not in the chain gives Rectangle.Empty.
			while ((e.Parent != null) && (e.Parent != ancestor))
			{
				e = e.Parent;
				r.Offset(e.Bounds.Location);
				if (clip)
				{
					// Clipping uses each ancestor's content area in that ancestor's parent space.
					// That is the same space r is in after the offset.
					Rectangle rc = e.RenderStyle.Deflate(e.Bounds);
					r.Intersect(rc);
				}
			}
			if (e.Parent != ancestor)
				return Rectangle.Empty;
			return r;
		}

		/// <summary>
		/// Gets the content area without taking scroll position into account.
		/// </summary>
		public Rectangle ContentBounds
		{
			get
			{
                var b = new Rectangle(Point.Empty, _bounds.Size);
                return RenderStyle.Deflate(b);
            }
		}

		/// <summary>
		/// Gets or sets the width of the <see cref="Element"/>, in pixels.
		/// </summary>
		public int Width
		{
			get
			{
				return _bounds.Width;
			}
			set
			{
				// A negative width switches on auto width. Any other value switches it off. The
				// flag is changed without notification.
				SetFlags(ElementFlags.AutoWidth, value < 0, false);
				if (_bounds.Width != value)
				{
					_bounds.Width = value;
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the <see cref="Element"/>, in pixels.
		/// </summary>
		public int Height
		{
			get
			{
				return _bounds.Height;
			}
			set
			{
				SetFlags(ElementFlags.AutoHeight, value < 0, false);
				if (_bounds.Height != value)
				{
					_bounds.Height = value;
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the coordinates of the upper-left corner of the <see cref="Element"/> relative to its parent, in pixels.
		/// </summary>
		public Point Location
		{
			get
			{
				return _bounds.Location;
			}
			set
			{
				// Moving the element does not mark it dirty, unlike size changes. The location
				// changes without re-layout or repaint.
				_bounds.Location = value;
			}
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the upper-left corner of the <see cref="Element"/> relative to its parent, in pixels.
		/// </summary>
		public int Left
		{
			get
			{
				return _bounds.X;
			}
			set
			{
				_bounds.X = value;
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the upper-left corner of the <see cref="Element"/> relative to its parent, in pixels.
		/// </summary>
		public int Top
		{
			get
			{
				return _bounds.Y;
			}
			set
			{
				_bounds.Y = value;
			}
		}

		/// <summary>
		/// Moves the <see cref="Element"/> the specifed distance.
		/// </summary>
		/// <param name="x">Horizontal displacement, that is added to the <see cref="Left"/> property.</param>
		/// <param name="y">Vertical displacement, that is added to the <see cref="Top"/> property.</param>
		public void Offset(int x, int y)
		{
			_bounds.Offset(x, y);
		}

		/// <summary>
		/// Gets whether element is marked as dirty.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return GetFlags(ElementFlags.Dirty);
			}
		}

		/// <summary>
		/// Sets an element Dirty, triggers re-layout and re-rendering.
		/// </summary>
		/// <param name="dirty">Element should be marked as dirty (not yet laid out). See also <see cref="Layout()"/>.</param>
		/// <param name="layoutOnly">re-layout is needed again. Child content elements are not affected.</param>
		public void SetDirty(bool dirty, bool layoutOnly)
		{
			SetFlags(ElementFlags.Dirty, dirty);
			// The value is taken before parents are marked. A repaint is requested only when the
			// parent was not already dirty, so a chain of dirty marks causes a single
			// invalidation.
			var chDirty = Parent == null || !Parent.IsDirty;
			if (dirty)
			{
				// Marking stops at the first hidden ancestor. Ancestors above it are not laid out
				// again.
				for (Element e = Parent; (e != null) && e.Visible; e = e.Parent)
					e.SetFlags(ElementFlags.Dirty, true);
				SetChildrenDirty(layoutOnly);
			}
			if (chDirty && dirty)
				Invalidate();
		}

		/// <summary>
		/// Sets an element Dirty, triggers re-layout and re-rendering.
		/// </summary>
		/// <param name="dirty">Element should be marked as dirty (not yet laid out). See also <see cref="Layout()"/>.</param>
		public void SetDirty(bool dirty)
		{
			SetDirty(dirty, false);
		}

		/// <summary>
		/// Sets the element as dirty (not yet laid out).
		/// </summary>
		public void SetDirty()
		{
			// Skips the walk up and down the tree when the element is already dirty.
			if (!GetFlags(ElementFlags.Dirty)) SetDirty(true);
		}

		/// <summary>
		/// Gets the element portion hanging below the visual line this element belongs to.
		/// </summary>
		public virtual int LineDescent
		{
			get
			{
				Style s = RenderStyle;
				return s.Padding.Bottom + s.Border.Bottom + s.Margins.Bottom + GetFontDescent(this);
			}
		}

		/// <summary>
		/// Gets the element line-break state.
		/// </summary>
		public virtual LineBreak ForceLineBreak
		{
			get
			{
				return LineBreak.None;
			}
		}

		/// <summary>
		/// An <see cref="ElementList"/> that contains child <see cref="Element"/>s.
		/// </summary>
		public virtual ElementList Children
		{
			get
			{
				return null;
			}
			set
			{
				throw new NotSupportedException("Base element cannot have children.");
			}
		}

		/// <summary>
		/// Gets whether this <see cref="Element"/> node has child nodes. This
		/// property should be more efficient than checking the <see cref="Count" />
		/// property of the <see cref="Children" /> collection.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return ((Children != null) && (Children.Count > 0));
			}
		}

		/// <summary>
		/// Element contains child control component (like a <see cref="TextBox"/>).
		/// </summary>
		protected internal virtual Control HostedControl
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Location of the <see cref="Element"/> along a horizontal or vertical span.
		/// It doesn't need to be set manually.
		/// </summary>
		internal SpanPlace SpanPlace { get; set; }

		/// <summary>
		/// Recursively clone the element and its children.
		/// </summary>
		/// <returns>A copy of the <see cref="Element"/>.</returns>
		public virtual Element Clone()
		{
			var e = (Element)MemberwiseClone();
			e._parent = null;
			// Children are cloned deeply into a new list owned by the copy. Null entries stay
			// null. The copy has no parent and starts clean. All other fields, including the style
			// reference, are shallow copies.
			if (Children != null)
			{
				e.Children = new ElementList(e);
				foreach (Element child in Children)
					e.Children.Add((child == null) ? null : child.Clone());
			}
			e.SetDirty(false);
			return e;
		}

		/// <summary>
		/// Lays out the <see cref="Element"/> and its children while the specified <see cref="Graphics"/>
		/// object is used as a device context.
		/// </summary>
		public virtual void Layout(Graphics g)
		{
			SetDirty(false);
		}

		/// <summary>
		/// Lays out the <see cref="Element"/> and its children.
		/// </summary>
		public virtual void Layout()
		{
			// The host control must exist here, because its graphics are used for measuring.
			using (Graphics g = HostControl.CreateGraphics())
				Layout(g);
		}

		/// <summary>
		/// Renders the element. If the element is dirty then relayout element to ensure object state is correct.
		/// </summary>
		/// <param name="g">Reference to a <see cref="Graphics"/> element to paint to.</param>
		/// <param name="r">System <see cref="Rectangle"/> in pixels representing
		/// the logical space allocated for this element to be painted to.</param>
		public virtual void Render(Graphics g, Rectangle r)
		{
			// A dirty element is laid out before painting, so the bounds it paints with are up to
			// date.
			if (IsDirty)
				Layout(g);
			// Nothing is drawn for empty or negative sizes, for hidden elements, or for rectangles
			// outside the current clip. Children are skipped as well.
			if ((r.Width > 0) && (r.Height > 0) && Visible && g.IsVisible(r))
			{
				RenderContent(g, r);
				if (HasChildren)
					RenderChildren(g, r);
			}
		}

		/// <summary>
		/// Render element children.
		/// </summary>
		/// <param name="g"><see cref="Graphics"/></param>
		/// <param name="r">Bounds in parent coordinates.</param>
		public virtual void RenderChildren(Graphics g, Rectangle r)
		{
			if (HasChildren)
			{
				Region oldClip = g.Clip;
				// Children are clipped to this element's content area only when its style asks for
				// it. The old clip is restored after the loop.
				if (RenderStyle.Clip)
					g.IntersectClip(RenderStyle.Deflate(r));
				for (int i = 0; i < Children.Count; i++)
				{
					Element e = Children[i];
					if (e.Visible)
					{
						Rectangle rr = e.Bounds;
						// Child bounds are relative to this element, so they are shifted by the
						// rectangle it was painted at.
						rr.Offset(r.Location);
						if (g.IsVisible(rr))
							e.Render(g, rr);
					}
				}
				g.Clip = oldClip;
			}
		}

		/// <summary>
		/// Render element content, override <see cref="RenderContent(Style,Graphics,Object,Rectangle)"/> if you need to change it.
		/// </summary>
		/// <param name="g">Reference to a <see cref="Graphics"/> object to paint to.</param>
		/// <param name="r">Coordinates relative to parent element.</param>
		public virtual void RenderContent(Graphics g, Rectangle r)
		{
			RenderContent(RenderStyle, g, null, r);
		}

		/// <summary>
		/// Gets <see cref="Element"/> under the mouse cursor.
		/// </summary>
		/// <param name="pt">Point in parent coordinates.</param>
		/// <returns>A child <see cref="Element"/> under the mouse cursor or <see langword="null"/> if none of the children responds to hit testing.</returns>
		public virtual Element HitTest(Point pt)
		{
			if (!Visible || !Bounds.Contains(pt))
				return null;
			if (HasChildren)
			{
				// Children are tested in this element's own space and in reverse order, so the one
				// painted last, which is on top, wins. The point is shifted back before testing
				// this element itself.
				pt.Offset(-Bounds.X, -Bounds.Y);
				for (int i = Children.Count - 1; i >= 0; i--)
				{
					Element e = Children[i];
					if (e == null) continue;
					Element ce = e.HitTest(pt);
					if (ce != null)
						return ce;
				}
				pt.Offset(Bounds.X, Bounds.Y);
			}
			// Children are tested before the HitTestable check, so a non-hit-testable container
			// still passes hits to its children.
			if (!HitTestable)
				return null;
			Style s = RenderStyle;
			// Margins are not part of the clickable area. With rounded corners, clicks outside the
			// curve miss as well.
			Rectangle br = s.MarginsRtl.Deflate(Bounds);
			if (!br.Contains(pt))
				return null;
			if (!s.Corners.IsEmpty)
			{
				using (var path = GetElementPath(s, br))
				{
					if (!path.IsVisible(pt))
						return null;
				}
			}
			return this;
		}

		/// <summary>
		/// Gets a <see cref="Element"/> of the specified <paramref name="type"/> that is parent to this element.
		/// </summary>
		/// <param name="type">Requested <see cref="Type"/>.</param>
		public Element GetParentOfType(Type type)
		{
			for (Element e = Parent; e != null; e = e.Parent)
				if (type.IsAssignableFrom(e.GetType()))
					return e;
			return null;
		}

		/// <summary>
		/// Gets the scroll origin of element. Usually (x,y) <see langword="null"/>, ScrollableContainer overrides this property.
		/// </summary>
		/// <returns><see cref="Point"/></returns>
		public virtual Point GetScrollOrigin()
		{
			return Point.Empty;
		}

		/// <summary>
		/// Test for containment in hierarchy.
		/// </summary>
		public bool IsChildOf(Element parent)
		{
			for (Element e = this; e != null; e = e.Parent)
				if (e == parent)
					return true;
			return false;
		}

		/// <summary>
		/// Gets the <see cref="Control"/> containing the element or <see langword="null"/> if physical client doesn't exists.
		/// </summary>
		public Control HostControl
		{
			get
			{
				// The host is found through the root element, which must implement ISite and whose
				// Component must be a Control. An element that is not attached has no host.
				var s = Root as ISite;
				return (s == null) ? null : s.Component as Control;
			}
		}

		/// <summary>
		/// Invalidates the host <see cref="Control"/>.
		/// </summary>
		/// <param name="update">Forces the control Update immediately.</param>
		public void Invalidate(bool update)
		{
			var v = HostControl as IView;
			if (v != null)
			{
				// Inside a view only this element is invalidated. Any other host control is
				// invalidated as a whole.
				v.Invalidate(this);
				if (update)
					v.Update();
			}
			else
			{
				var client = HostControl;
				if (client != null)
				{
					client.Invalidate();
					if (update)
						client.Update();
				}
			}
		}
		/// <summary>
		/// Invalidates the host <see cref="Control"/>.
		/// </summary>
		public void Invalidate()
		{
			Invalidate(false);
		}

		/// <summary>
		/// Multiplies dimensions of an item by the DPI factor.
		/// </summary>
		/// <param name="deviceDpiOld">The old DPI factor.</param>
		/// <param name="deviceDpiNew">The new DPI factor.</param>
		public virtual void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			// The new DPI is recorded and layout is forced for the whole subtree. The old DPI is
			// passed on unchanged so every level scales by the same ratio.
			_lastDPI = deviceDpiNew;
			SetDirty(true, true);

			if (Children != null)
				foreach (Element item in Children)
					item?.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		}

		#region event handling code

		/// <summary>
		/// Raises the MouseEnter event.
		/// </summary>
		public virtual void OnMouseEnter(EventArgs e)
		{
			IsHot = true;
		}

		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		public virtual void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
		}

		/// <summary>
		/// Raises the MouseEnterHover event.
		/// </summary>
		public virtual void OnMouseEnterHover(EventArgs e)
		{
			// Pressed comes back when the pointer returns over a hot element while the left button
			// is still held, which matches a button-press drag.
			if (IsHot && ((Control.MouseButtons & MouseButtons.Left) != 0))
				IsPressed = true;
		}

		/// <summary>
		/// Raises the MouseLeaveHover event.
		/// </summary>
		public virtual void OnMouseLeaveHover(EventArgs e)
		{
			IsPressed = false;
		}

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		public virtual void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				IsPressed = true;
		}

		/// <summary>
		/// Raises the MouseWheel event.
		/// </summary>
		public virtual bool OnMouseWheel(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		public virtual void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				IsPressed = false;
		}

		/// <summary>
		/// Raises the MouseLostCapture event.
		/// </summary>
		public virtual void OnMouseLostCapture(MouseEventArgs e)
		{
			IsPressed = false;
		}

		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		public virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		#pragma warning disable CA1801, IDE0060 // Remove unused parameter

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        public virtual void OnClick(EventArgs e)
		{
		}

		/// <summary>
		/// Raises the DoubleClick event.
		/// </summary>
		public virtual void OnDoubleClick(EventArgs e)
		{
		}

#pragma warning restore CA1801, IDE0060 // Remove unused parameter

        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        public virtual void OnGotFocus(EventArgs e)
		{
			IsHot = true;
		}

		/// <summary>
		/// Raises the LostFocus event.
		/// </summary>
		public virtual void OnLostFocus(EventArgs e)
		{
			// Losing focus clears both Pressed and Hot.
			IsHot = IsPressed = false;
		}

		/// <summary>
		/// Raises the Validating event.
		/// </summary>
		public virtual void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Raises the Validated event.
		/// </summary>
		public virtual void OnValidated(EventArgs e)
		{
		}

		/// <summary>
		/// Determines whether the specified key is an input key.
		/// </summary>
		public virtual bool IsInputKey(Keys keyData)
		{
			return false;
		}

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		public virtual void OnKeyDown(KeyEventArgs e)
		{
		}

		/// <summary>
		/// Raises the KeyUp event.
		/// </summary>
		public virtual void OnKeyUp(KeyEventArgs e)
		{
		}

		/// <summary>
		/// Raises the KeyPress event.
		/// </summary>
		public virtual void OnKeyPress(KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Raises the StateChanged event.
		/// </summary>
		protected virtual void OnStateChanged(ElementFlags oldFlags)
		{
		}

		#endregion

		/// <summary>
		/// Called after the element was removed from host <see cref="Control"/>'s <see cref="Element"/> tree.
		/// Derived clasess may try to release shared UI resources or stop timers here.
		/// </summary>
		protected virtual void FinalizeUI()
		{
		}

		#region static helper methods

		/// <summary>
		/// Measures object using current style.
		/// </summary>
		public Size Measure(Graphics g, object value)
		{
			return Measure(Style, g, value, -1);
		}

		/// <summary>
		/// Measures object using current style.
		/// </summary>
		public Size Measure(Style s, Graphics g, object value)
		{
			return Measure(s, g, value, -1);
		}

		/// <summary>
		/// Measures object using current style.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="value"></param>
		/// <param name="width"></param>
		/// <returns></returns>
		public Size Measure(Graphics g, object value, int width)
		{
			return Measure(Style, g, value, width);
		}

		/// <summary>
		/// Measures object using the specified style.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="g"></param>
		/// <param name="value"></param>
		/// <param name="width"></param>
		/// <returns></returns>
		public Size Measure(Style s, Graphics g, object value, int width)
		{
			Image img = value as Image;
			// Images measure at their own size. Byte arrays are decoded only to read the size and
			// are disposed straight away.
			if (img != null) return img.Size;
			var b = value as byte[];
			if (b != null)
			{
				img = ImageFromByteArray(b);
				if (img != null)
				{
					var tmp1 = img.Size;
					img.Dispose();
					return tmp1;
				}
			}

			Font f = GetFont(this);
			string text = s != null ? s.FormatValue(value) : value.ToString();
			bool emptyText = false;
			// Empty text is measured as "0" so the height still follows the font. The width is
			// then reported as 0.
			if ((text == null) || (text.Length == 0))
			{
				text = "0";
				emptyText = true;
				width = -1;
			}
			if (width < 0)
				width = int.MaxValue;
			Size sz;
			if ((s != null) && (s.TextDirection != TextDirection.Normal))
			{
				var format = s.SFormatFlags;
				// Vertical text is measured with GDI+ and the vertical flag, and the copy of the
				// format is disposed. Normal text is measured with TextRenderer so it matches how
				// it is drawn.
				format.FormatFlags |= StringFormatFlags.DirectionVertical;
				var sizef = g.MeasureString(text, f, width, format);
				format.FormatFlags &= ~StringFormatFlags.DirectionVertical;
				format.Dispose();
				sz = Size.Ceiling(sizef);
			}
			else
			{
				sz = TextRenderer.MeasureText(g, text, f, new Size(width, 0),
					s != null ? s.TFormatFlags : default);
				sz.Width += TextMeasure.DroppedTrailingSpaceWidth(g, text, f);
			}
			if (emptyText)
				sz.Width = 0;
			return sz;
		}

        /// <summary>
		/// Gets the Font that is the most appropriate for this <see cref="Element"/>.
        /// </summary>
        /// <param name="e">This <see cref="Element"/>.</param>
        /// <returns><see cref="Font"/></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Font GetFont(Element e)
		{
			// Walks up the ancestor chain for the first rendering style that has a font. The
			// default style's font is the last resort.
			for (Element p = e; p != null; p = p.Parent)
			{
				Style s = p.GetRenderStyle();
				if ((s != null) && (s.Font != null))
					return s.Font;
			}
			return Style.DefaultStyle.Font;
		}

		internal static int GetFontDescent(Element e)
		{
			for (; e != null; e = e.Parent)
			{
				Style s = e.GetRenderStyle();
				if ((s != null) && (s.Font != null))
					return s.FontDescent;
			}
			return Style.DefaultStyle.FontDescent;
		}

		private static Color EnsureValidColor(Color color)
		{
			// Workaround for empty color calculated from DS - PageView titles was not available
			if (color.IsEmpty)
				color = Color.Magenta;
			return color;
		}

		internal static bool GetForeBrush(Element element, out Brush brush)
		{
			for (Element p = element; p != null; p = p.Parent)
			{
				Style s = p.GetRenderStyle();
				if (s != null)
				{
					// An owned style gets its color from a frozen or newly computed DynamicStyle.
					// The new brush is returned with true, and the caller must dispose it.
					if (s.Owner != null)
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							p.UpdateStyle(ds);
						}
						brush = new SolidBrush(EnsureValidColor(ds.ForeColor));
						return true;
					}
					if (s.ForeBrush != null)
					{
						// Gray text replaces the brush only when the element is disabled and the
						// brush comes from the element's own base style. An inherited brush or a
						// state-variant brush, such as the Disabled style, is used as is. These
						// brushes are shared, so false is returned and the caller must not dispose
						// them.
						brush = ((s != p.Style) || element.IsEnabled) ? s.ForeBrush : SystemBrushes.GrayText;
						return false;
					}
				}
			}
			brush = element.IsEnabled ? Style.DefaultStyle.ForeBrush : SystemBrushes.GrayText;
			return false;
		}

		/// <summary>
		/// Gets the foreground color relative to the specifed element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Color GetForeColor(Element element, bool ignoreDisabled = false)
		{
			for (Element p = element; p != null; p = p.Parent)
			{
				Style s = p.GetRenderStyle();
				if (s != null)
				{
					if (s.Owner != null)
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							p.UpdateStyle(ds);
						}
						return EnsureValidColor(ds.ForeColor);
					}
					if (s.ForeBrush != null)
					{
						// Same rule as GetForeBrush: gray is used only for the element's own base
						// style, unless ignoreDisabled is set.
						if ((s == p.Style) && !element.IsEnabled && !ignoreDisabled)
							return SystemColors.GrayText;
						return s.ForeColor;
					}
				}
			}
			if (!element.IsEnabled && !ignoreDisabled)
				return SystemColors.GrayText;
			return Style.DefaultStyle.ForeColor;
		}

		/// <summary>
		/// Gets the background color relative to the specifed element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Color GetBackColor(Element e)
		{
			for (; e != null; e = e.Parent)
			{
				Style s = e.GetRenderStyle();
				if (s != null)
				{
					Color brushColor = Color.Empty;
					if (s.Owner == null)
						brushColor = s.BackColor;
					else
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							e.UpdateStyle(ds);
						}
						if (ds.BackBrushProvider != null)
							brushColor = ds.BackBrushProvider.GetBrushColor();
					}
					// Fully transparent colors are skipped, so the first ancestor with a visible
					// background decides the color.
					if (brushColor.A > 0)
						return brushColor;
				}
			}
			return Style.DefaultStyle.BackColor;
		}

		/// <summary>
		/// Renders content using the specified style and content.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderContent(Style s, Graphics g, object content, Rectangle r)
		{
			DynamicStyle ds = null;
			// An owned style is resolved once per call. The frozen snapshot is used when one
			// exists, otherwise a new DynamicStyle is filled by asking up the tree.
			if (s.Owner != null)
			{
				ds = s.FrozenDS;
				if (ds == null)
				{
					ds = new DynamicStyle(s);
					UpdateStyle(ds);
				}
			}
			// Margins lie outside the shadow, the border and the background. Everything drawn
			// below uses the rectangle after the margins are removed.
			Thickness margins = s.MarginsRtl; //MarginsRtl
			r = margins.Deflate(r);
			// Draw shadow
			if (s.HasShadow())
				DrawShadow(s, g, r);

			// The rectangle before borders and ellipse insets is kept, so padding for dynamic
			// styles can be measured from it later.
			Rectangle originBounds = r;
			Thickness borders = (ds != null) ? ds.Border : s.Border;
			if (s.Ellipse && (ds != null))
			{
				// The ellipse is shrunk by 1 px because GDI+ fills and strokes include the right
				// and bottom edge. The rectangle is then inset by half the border width, so a pen
				// of width b centred on the path stays inside the original bounds.
				r.Width -= 1;
				r.Height -= 1;
				var oldSmoothing = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.HighQuality;
				var b = Math.Max(borders.Left, 0);
				if (b > 1)
					r.Inflate((-b) / 2, (-b) / 2);
				if ((r.Width > 0) && (r.Height > 0))
				{
					var p = ds.BackBrushProvider;
					if (p != null)
					{
						var br = p.GetBrush(r);
						// Only brushes the provider marks as disposable after use are disposed.
						// Other brushes belong to the provider and are reused.
						bool isDisposable = br != null && p.DisposeBrushAfterUse;
						Brush brtl = br;
						Brush fli = null;
						// In right-to-left mode, a transformable back brush is cloned and mirrored
						// over a rectangle inflated by 1 px. The shared brush from the provider is
						// never changed, and the clone is disposed after the fill.
						if (RightToLeft && brtl.IsTransformable())
						{
							var rc = r;
							rc.Inflate(1, 1);
							fli = (Brush)brtl.Clone();
							fli.TransformBrush(rc, 0f, true, false);
							brtl = fli;
						}
						if (brtl != null)
							g.FillEllipse(brtl, r);
						if (br != null && isDisposable)
							br.Dispose();
						if (fli != null)
							fli.Dispose();
					}
					if (ds.BackImage != null)
					{
						var rc = r;
						var backPadding = s.BackImagePaddingRtl;//BackImagePaddingRtl
						rc.X += backPadding.Left;
						rc.Y += backPadding.Top;
						rc.Width -= backPadding.Width;
						rc.Height -= backPadding.Height;
						if ((rc.Width > 0) && (rc.Height > 0))
						{
							var oldClip = g.Clip;
							using (var path = new GraphicsPath())
							{
								path.AddEllipse(r);
								using (var ellipse = new Region(path))
								{
									g.IntersectClip(ellipse);
									RenderImage(g, ds.BackImage, rc, s.BackImageScaling, s.BackImageAlignment, false, s.RightToLeft, false);
									g.Clip = oldClip;
								}
							}
						}
					}
				}
				if ((b > 0) && (ds.BorderBrush != null))
				{
					var border = new Pen(ds.BorderBrush, b);
					g.DrawEllipse(border, r);
					border.Dispose();
				}
				g.SmoothingMode = oldSmoothing;
			}
			else
			{
				// Render element border
				if (borders.IsEmpty)
					borders = Thickness.Empty;
				else
				{
					// Borders are mirrored before the span trimming, so the trimming applies to
					// the edges as they appear on screen in right-to-left mode.
					if (s.RightToLeft) borders = borders.SwapLeftRight();
					Brush back = (ds != null) ? ds.BorderBrush : s.BorderBrush;
					if (back != null)
					{
						// For an element split across several visual line pieces, the inner side
						// borders are dropped. The first piece keeps only its left side, the last
						// keeps only its right, and middle pieces have neither, so the pieces read
						// as one box.
						switch (SpanPlace)
						{
							case SpanPlace.Fisrt:
								borders.Right = 0;
								break;
							case SpanPlace.Middle:
								borders.Left = 0;
								borders.Right = 0;
								break;
							case SpanPlace.Last:
								borders.Left = 0;
								break;
						}
						using (var path = GetBorderPath(s, r, borders))
							g.FillPath(back, path);
					}
					else if (ds != null)
					{
						if ((ds.BorderTop != null) || (ds.BorderBottom != null) ||
							(ds.BorderLeft != null) || (ds.BorderRight != null))
							BorderEdges.Render(g, r, s.Corners, borders, ds.BorderLeft, ds.BorderRight, ds.BorderTop, ds.BorderBottom, s.RightToLeft);
					}


					if ((s.BorderEdges != null) && !s.BorderEdges.IsEmpty)
						s.BorderEdges.Render(g, r, s.Corners, borders, s.RightToLeft);
					// Content and background are drawn inside the borders from here on. The border
					// path covers only the ring between the outer rectangle and this inner one.
					r = borders.Deflate(r);
				}

				if ((r.Width > 0) && (r.Height > 0))
				{
					IBrushProvider backBrush = (ds != null) ? ds.BackBrushProvider : s.BackBrushProvider;
					if (backBrush != null)
					{
						var brush = backBrush.GetBrush(r);
						bool isDisposable = brush != null && backBrush.DisposeBrushAfterUse;
						Brush brtl = brush;
						Brush fli = null;
						if (RightToLeft && brtl.IsTransformable())
						{
							var rc = r;
							rc.Inflate(1, 1);
							fli = (Brush)brtl.Clone();
							fli.TransformBrush(rc, 0f, true, false);
							brtl = fli;
						}

						if (brtl != null)
						{
							if (s.Corners.IsEmpty)
								g.FillRectangle(brtl, r);
							else
							{
								using (var path = GetContentPath(s, r, borders))
								{
									g.FillPath(brtl, path);
								}
							}
						}
						if (brush != null && isDisposable)
							brush.Dispose();
						if (fli != null)
							fli.Dispose();
					}

					var style = (ds != null) ? ds.BackImage : s.BackImage;
					if (style != null)
					{
						var rc = r;
						var backPadding = s.BackImagePaddingRtl;
						rc.X += backPadding.Left;
						rc.Y += backPadding.Top;
						rc.Width -= backPadding.Width;
						rc.Height -= backPadding.Height;
						if ((rc.Width > 0) && (rc.Height > 0))
						{
							if (s.Corners.IsEmpty)
								RenderImage(g, style, rc, s.BackImageScaling, s.BackImageAlignment, false, s.RightToLeft, s.BackImageAllowFlip && (ds == null));
							else
							{
								var oldClip = g.Clip;
								using (var path = GetContentPath(s, r, borders))
								{
									using (var roundRect = new Region(path))
									{
										g.IntersectClip(roundRect);
										RenderImage(g, style, rc, s.BackImageScaling, s.BackImageAlignment, false, s.RightToLeft, s.BackImageAllowFlip && (ds == null));
										g.Clip = oldClip;
									}
								}
							}
						}
					}
				}
			}
			if (content != null)
			{
				var paddingRtl = s.PaddingRtl;//PaddingRtl
				// With a dynamic style, padding is measured from the bounds before the borders
				// were removed. Otherwise it is measured from the area inside the borders.
				r = paddingRtl.Deflate((ds != null) ? originBounds : r);
				if ((r.Width > 0) && (r.Height > 0))
					RenderContent(s, g, content, r, ds);
			}
		}

		private void RenderContent(Style s, Graphics g, object content, Rectangle r, DynamicStyle ds)
		{
			Font f;
			TextDecoration td = TextDecoration.Default;
			bool disposeFont = false;

			string text = content as string;
			if (text != null)
			{
				if (text.Length == 0)
					return;
				if (ds != null) td = ds.TextDecoration;
				f = GetFont(this);
				if (td != TextDecoration.Default)
					disposeFont = GetDecoratedFont(ref f, td);
				switch (s.TextDirection)
				{
					case TextDirection.Normal:
						TextRenderer.DrawText(g, text, f, r, (ds != null) ? EnsureValidColor(ds.ForeColor) : GetForeColor(this),
											  s.TFormatFlags);
						break;
					case TextDirection.Up:
						using (var m = new Matrix())
						{
							var t = g.Transform;
							// Upward text is drawn by rotating the whole graphics 180 degrees
							// about the centre of r, on top of the vertical string format. The
							// previous transform is restored afterwards so sibling rendering is
							// unaffected.
							m.RotateAt(180, new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
							g.Transform = m;
							DrawString(s, ds, g, text, f, r);
							g.Transform = t;
						}
						break;
					case TextDirection.Down:
						DrawString(s, ds, g, text, f, r);
						break;
				}
				if (disposeFont)
					f.Dispose();
				return;
			}
			Image image = content as Image;
			if (image == null)
			{
				var b = content as byte[];
				if (b != null)
				{
					image = ImageFromByteArray(b);
					if (image != null)
						disposeFont = true;
				}
			}
			if (image != null)
			{
				RenderImage(g, image, r, s.ImageScaling, s.ImageAlignment, !IsEnabled, s.RightToLeft, s.ImageAllowFlip);
				if (disposeFont)
					image.Dispose();
				return;
			}
			text = s.FormatValue(content);
			if (text.Length == 0)
				return;
			if (ds != null) td = ds.TextDecoration;
			f = GetFont(this);
			if (td != TextDecoration.Default)
				disposeFont = GetDecoratedFont(ref f, td);
			TextRenderer.DrawText(g, text, f, r, (ds != null) ? EnsureValidColor(ds.ForeColor) : GetForeColor(this),
								  s.TFormatFlags);
			if (disposeFont)
				f.Dispose();
		}

		private void DrawShadow(Style s, Graphics g, Rectangle r)
		{
			using (var p1 = GetElementPath(s, r))
			{
				// Four offset copies of the element's outline are drawn, each 1 px further right
				// and down. The part covered by the element itself is excluded from each, and the
				// alpha drops from 110 to 20 in steps of 30, giving a fading edge.
				for (int i = 1; i <= 4; i++)
				{
					var r1 = r;
					r1.Offset(i, i);
					using (var p2 = GetElementPath(s, r1))
					{
						using (var reg = new Region(p2))
						{
							using (var b = new SolidBrush(Color.FromArgb(140 - 30 * i, Color.Black)))
							{
								reg.Exclude(p1);
								g.FillRegion(b, reg);
							}
						}
					}
				}
			}
		}

		internal GraphicsPath GetElementPath(Style s, Rectangle r)
		{
			var p = new GraphicsPath();
			if (!s.Corners.IsEmpty)
				BuildRoundRectPath(s, p, r, Thickness.Empty);
			else
				p.AddRectangle(r);
			return p;
		}

		private GraphicsPath GetContentPath(Style s, Rectangle r, Thickness bt)
		{
			var p = new GraphicsPath();
			BuildRoundRectPath(s, p, r, bt);
			return p;
		}

		/// <summary>
		/// The border path holds the outer and inner outlines as two figures. Filled with the
		/// default alternate fill mode, only the ring between them is painted. If the borders leave
		/// no inner area, the whole shape is filled.
		/// </summary>
		private GraphicsPath GetBorderPath(Style s, Rectangle r, Thickness bt)
		{
			var p = new GraphicsPath();
			if (s.Corners.IsEmpty)
			{
				p.AddRectangle(r);
				r = bt.Deflate(r);
				if ((r.Width > 0) && (r.Height > 0))
					p.AddRectangle(r);
			}
			else
			{
				BuildRoundRectPath(s, p, r, Thickness.Empty);
				r = bt.Deflate(r);
				if ((r.Width > 0) && (r.Height > 0))
				{
					// The outer figure is closed before the inner one starts, so the two outlines
					// are not joined by a line.
					p.CloseFigure();
					BuildRoundRectPath(s, p, r, bt);
				}
			}
			return p;
		}

		/// <summary>
		/// Builds a rounded rectangle path for the specified borders.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void BuildRoundRectPath(Style s, GraphicsPath p, Rectangle r, Thickness t)
		{
			var corners = s.Corners;
			if (s.RightToLeft)
				corners = corners.SwapLeftRight();
			// Each corner box is twice the corner radius minus the border on that side, capped at
			// half the rectangle. For example, with radius 6, a left border of 2 and a width of
			// 100, the box width is min(50, 2 * 4) = 8. Subtracting the border keeps the inner
			// curve concentric with the outer one.
			var ltc = BuildCornerRectangle(r, corners.LeftTop - t.Left, corners.LeftTop - t.Top);
			var rtc = BuildCornerRectangle(r, corners.RightTop - t.Right, corners.RightTop - t.Top);
			var lbc = BuildCornerRectangle(r, corners.LeftBottom - t.Left, corners.LeftBottom - t.Bottom);
			var rbc = BuildCornerRectangle(r, corners.RightBottom - t.Right, corners.RightBottom - t.Bottom);
			// The right and bottom corner boxes start at r's origin, so they are moved here to hug
			// the right and bottom edges before the path is built.
			rtc.X = r.Right - rtc.Width;
			rbc.X = r.Right - rbc.Width;
			lbc.Y = r.Bottom - lbc.Height;
			rbc.Y = r.Bottom - rbc.Height;
			// The path runs clockwise from the top edge through the right, bottom and left edges.
			// Each line starts and ends at the midpoint of the neighbouring corner box, so it
			// meets the arc drawn after it.
			p.AddLine(ltc.X + ltc.Width / 2, ltc.Y, rtc.X + rtc.Width / 2, rtc.Y);
			// Arcs need a positive size. A zero-size corner box skips its arc, and the lines alone
			// form a square corner. The right and bottom arcs subtract 1 so they stay inside the
			// rectangle's last pixel column or row.
			if ((rtc.Width > 1) && (rtc.Height > 0))
				p.AddArc(rtc.X, rtc.Y, rtc.Width - 1, rtc.Height, 270, 90);
			p.AddLine(rtc.Right, rtc.Y + rtc.Height / 2, rbc.Right, rbc.Bottom - rbc.Height / 2);
			if ((rbc.Width > 1) && (rbc.Height > 1))
				p.AddArc(rbc.X, rbc.Y, rbc.Width - 1, rbc.Height - 1, 0, 90);
			p.AddLine(rbc.Right - rbc.Width / 2, rbc.Bottom, lbc.X + lbc.Width / 2, lbc.Bottom);
			if ((lbc.Width > 0) && (lbc.Height > 1))
				p.AddArc(lbc.X, lbc.Y, lbc.Width, lbc.Height - 1, 90, 90);
			p.AddLine(lbc.X, lbc.Bottom - lbc.Height / 2, ltc.X, ltc.Y + ltc.Height / 2);
			if ((ltc.Width > 0) && (ltc.Height > 0))
				p.AddArc(ltc.X, ltc.Y, ltc.Width, ltc.Height, 180, 90);
		}

		private Rectangle BuildCornerRectangle(Rectangle r, int radiusX, int radiusY)
		{
			// Negative radii, which occur when the border is thicker than the corner, are clamped
			// to 0 and so produce no arc.
			r.Width = Math.Max(0, Math.Min(r.Width / 2, 2 * radiusX));
			r.Height = Math.Max(0, Math.Min(r.Height / 2, 2 * radiusY));
			return r;
		}

		private static bool GetDecoratedFont(ref Font font, TextDecoration td)
		{
			FontStyle fs = font.Style;
			if ((td & TextDecoration.Strikeout) == TextDecoration.Strikeout)
				fs |= FontStyle.Strikeout;
			else if ((td & TextDecoration.NoStrikeout) == TextDecoration.NoStrikeout)
				fs &= ~FontStyle.Strikeout;
			if ((td & TextDecoration.Underline) == TextDecoration.Underline)
				fs |= FontStyle.Underline;
			else if ((td & TextDecoration.NoUnderline) == TextDecoration.NoUnderline)
				fs &= ~FontStyle.Underline;
			// A new font is created only when the decoration changes the style. Returning true
			// tells the caller it owns that font and must dispose it.
			if (fs != font.Style)
			{
				font = new Font(font, fs);
				return true;
			}
			return false;
		}

		private void DrawString(Style s, DynamicStyle ds, Graphics g, string text, Font font, Rectangle r)
		{
			Brush b;
			bool disposeBrush;
			if (ds == null)
				disposeBrush = GetForeBrush(this, out b);
			else
			{
				b = new SolidBrush(EnsureValidColor(ds.ForeColor));
				disposeBrush = true;
			}
			// The string format is disposed after drawing, so each use of SFormatFlags is taken to
			// be a fresh instance.
			var format = s.SFormatFlags;
			g.DrawString(text, font, b, r, format);
			format.Dispose();
			if (disposeBrush)
				b.Dispose();
		}

		/// <summary>
		/// Renders the specified image to the specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to paint to.</param>
		/// <param name="img">Image to render.</param>
		/// <param name="rc">Rectangle to paint image in.</param>
		/// <param name="scale">Image scaling.</param>
		/// <param name="align">Image alignment.</param>
		/// <param name="disabled">Image should be rendered in disabled look.</param>
		/// <param name="rtl">True if image is in right to left.</param>
		/// <param name="allowFlipImage">Enable horizontal flip (it is not allowed in case of BackImage provider).</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RenderImage(Graphics g, Image img, Rectangle rc, ImageScaling scale, ImageAlignment align, bool disabled, bool rtl, bool allowFlipImage)
		{
			if (scale == ImageScaling.Hide)
				return;
			float xs = 1, ys = 1;
			bool disposeImage = false;
			// Right-to-left flipping draws a mirrored copy instead of swapping the source and
			// target rectangles, because that swap does not work on printer graphics. The copy is
			// disposed at the end.
			if (rtl && allowFlipImage)
			{   //can't set src,targ for printer graphics so using mirror image
                img = new Bitmap(img);
				img.RotateFlip(RotateFlipType.RotateNoneFlipX);
				disposeImage = true;
			}
			var sz = img.Size;
			scale = scale.ToBasic(sz, rc.Size);
			switch (scale)
			{
				case ImageScaling.Stretch:
					if (disabled)
						g.DrawImage(img, rc, 0, 0, sz.Width, sz.Height, GraphicsUnit.Pixel, DisabledImageAttr);
					else
						g.DrawImage(img, rc);
					break;
				case ImageScaling.TileStretch:
				case ImageScaling.TileStretchHorizontal:
				case ImageScaling.TileStretchVertical:
					TileStretchImage(g, img, rc, scale, sz.Width, sz.Height, disabled);
					break;
				case ImageScaling.Tile:
					using (var b = new TextureBrush(img, WrapMode.Tile))
                    {
						b.TranslateTransform(rc.X, rc.Y);
						g.FillRectangle(b, rc);
                    }
					break;
				case ImageScaling.Scale:
					if ((sz.Width > 0) && (sz.Height > 0))
						xs = ys = Math.Min(rc.Width / (float)sz.Width, rc.Height / (float)sz.Height);
					goto case ImageScaling.Clip;
				case ImageScaling.Clip:
					var rect = rc;
					// The scaled size is rounded to the nearest pixel by adding 0.5 before the int
					// cast.
					rect.Width = (int)(sz.Width * xs + .5f);
					rect.Height = (int)(sz.Height * ys + .5f);

					// Alignment is mirrored for right-to-left. Centre alignments are left
					// unchanged.
					if (rtl)
                    {   //in case of graphics we do not have another option
						switch (align)
						{
							case ImageAlignment.LeftTop:
								align = ImageAlignment.RightTop;
								break;
							case ImageAlignment.RightTop:
								align = ImageAlignment.LeftTop;
								break;
							case ImageAlignment.LeftCenter:
								align = ImageAlignment.RightCenter;
								break;
							case ImageAlignment.RightCenter:
								align = ImageAlignment.LeftCenter;
								break;
							case ImageAlignment.LeftBottom:
								align = ImageAlignment.RightBottom;
								break;
							case ImageAlignment.RightBottom:
								align = ImageAlignment.LeftBottom;
								break;
						}
                    }

					rect = AlignRectangle(rc, rect, align);
					// An image that fits is drawn directly. One that overflows is drawn with the
					// clip narrowed to rc, and the old clip is restored afterwards.
					if (rc.Contains(rect))
					{
						if (disabled)
							g.DrawImage(img, rect, 0, 0, sz.Width, sz.Height, GraphicsUnit.Pixel, DisabledImageAttr);
						else
							g.DrawImage(img, rect);
					}
					else // currently no flip/rotate/translate support for clipped images
					{
						// A metafile is converted to a bitmap before the clipped draw, and the
						// converted copy is disposed at the end.
						if (img is Metafile)
						{	// have to recreate the after aligning due to clipping
                            img = new Bitmap(img);
							disposeImage = true;
						}
						var oldClip = g.Clip;
						g.IntersectClip(rc);
						if (disabled)
							g.DrawImage(img, rect, 0, 0, sz.Width, sz.Height, GraphicsUnit.Pixel, DisabledImageAttr);
						else
							g.DrawImage(img, rect);
						g.Clip = oldClip;
					}
					break;
			}
			if (disposeImage)
				img.Dispose();
		}

		private static Image ImageFromByteArray(byte[] picData)
		{
			// Remove the leftmost bytes if we got metafile content in long format for CB6 compatibility reasons
			int off = 0;
			// A payload of at least 80 bytes that starts with the two marker bytes checked here
			// carries a header that must be skipped. The scan then looks for the two-byte
			// signature compared below and starts the image stream there.
			if ((picData.Length >= 80) && (picData[0] == 21) && (picData[1] == 28))
			{
				off = 78;
				if ((picData[off] != 66) || (picData[off + 1] != 77))
				{
					// When the signature is not at offset 78, the search starts at an offset built
					// from two header bytes and walks forward. It stops one byte short of the end,
					// so reading off + 1 stays inside the array.
					off = picData[2] + picData[14];
					for (; off < picData.Length - 1; off++)
						if ((picData[off] == 66) && (picData[off + 1] == 77))
							break;
				}
				// If the scan found no signature, off ends at Length - 1, this test fails and the
				// method returns null instead of decoding the wrong bytes.
				if ((picData[off] != 66) || (picData[off + 1] != 77))
					return null;
			}
			Image img = null;
			try
			{
				// The stream covers only the bytes from off to the end, so the skipped header
				// never reaches Image.FromStream. It is left open, as the image needs it.
				var mem = new System.IO.MemoryStream(picData, off, picData.Length - off);
				img = Image.FromStream(mem);
			}
			catch
			{
				// ignored
			}
			return img;
		}

		private static Rectangle AlignRectangle(Rectangle bounds, Rectangle r, ImageAlignment align)
		{
			int xEx = bounds.Width - r.Width;
			// The excess can be negative when the image is larger than the bounds, and then the
			// offsets move the image up or left. Centre alignment uses integer halves, so an odd
			// excess of 5 moves it by 2. LeftTop and unknown values add no offset.
			int yEx = bounds.Height - r.Height;
			switch (align)
			{
				case ImageAlignment.RightTop:
					r.Offset(xEx, 0);
					break;
				case ImageAlignment.CenterTop:
					r.Offset(xEx / 2, 0);
					break;
				case ImageAlignment.LeftCenter:
					r.Offset(0, yEx / 2);
					break;
				case ImageAlignment.RightCenter:
					r.Offset(xEx, yEx / 2);
					break;
				case ImageAlignment.CenterCenter:
					r.Offset(xEx / 2, yEx / 2);
					break;
				case ImageAlignment.LeftBottom:
					r.Offset(0, yEx);
					break;
				case ImageAlignment.RightBottom:
					r.Offset(xEx, yEx);
					break;
				case ImageAlignment.CenterBottom:
					r.Offset(xEx / 2, yEx);
					break;
			}
			return r;
		}

		private static void TileStretchImage(Graphics g, Image img, Rectangle r, ImageScaling scale, int imgWidth, int imgHeight, bool disabled)
		{
			// Each corner slice is one third of the smaller of the image and the target, and at
			// least 1 pixel. For example, a 30x30 image drawn into 200x12 gives slices of 10x4.
			// The corners are copied unscaled, the edges stretch along one axis, and the centre
			// stretches along both.
			var sz = new Size(Math.Max(1, Math.Min(imgWidth / 3, r.Width / 3)), Math.Max(1, Math.Min(imgHeight / 3, r.Height / 3)));
			switch (scale)
			{
				case ImageScaling.TileStretchHorizontal:
					// The horizontal-only mode zeroes the slice height, which skips the corner and
					// top/bottom passes. Only the left and right edge strips and the centre
					// remain, so the image stretches between fixed end caps.
					sz.Height = 0;
					break;
				case ImageScaling.TileStretchVertical:
					sz.Width = 0;
					break;
			}
			Rectangle rd, rs;
			if ((sz.Height > 0) && (sz.Width > 0))
			{
				rd = new Rectangle(r.Location, sz);
				rs = new Rectangle(Point.Empty, sz);
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);

				rd.X = r.Right - sz.Width;
				rs.X = imgWidth - sz.Width;
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);

				rd = new Rectangle(new Point(r.X, r.Bottom - sz.Height), sz);
				rs = new Rectangle(new Point(0, imgHeight - sz.Height), sz);
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);

				rd.X = r.Right - sz.Width;
				rs.X = imgWidth - sz.Width;
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);
			}
			if (sz.Height > 0)
			{
				rd = new Rectangle(r.X + sz.Width, r.Y, r.Width - 2 * sz.Width, sz.Height);
				rs = new Rectangle(sz.Width, 0, imgWidth - 2 * sz.Width, sz.Height);
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);

				rd.Y = r.Bottom - sz.Height;
				rs.Y = imgHeight - sz.Height;
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);
			}
			if (sz.Width > 0)
			{
				rd = new Rectangle(r.X, r.Y + sz.Height, sz.Width, r.Height - 2 * sz.Height);
				rs = new Rectangle(0, sz.Height, sz.Width, imgHeight - 2 * sz.Height);
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);

				rd.X = r.Right - sz.Width;
				rs.X = imgWidth - sz.Width;
				if (disabled)
					g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
				else
					g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);
			}
			// The centre is always drawn. With one slice dimension at 0, it covers the full height
			// or width of the target.
			rd = new Rectangle(r.X + sz.Width, r.Y + sz.Height, r.Width - 2 * sz.Width, r.Height - 2 * sz.Height);
			rs = new Rectangle(sz.Width, sz.Height, imgWidth - 2 * sz.Width, imgHeight - 2 * sz.Height);
			if (disabled)
				g.DrawImage(img, rd, rs.X, rs.Y, rs.Width, rs.Height, GraphicsUnit.Pixel, DisabledImageAttr);
			else
				g.DrawImage(img, rd, rs, GraphicsUnit.Pixel);
		}

		private void TurnHotOff(Element e)
		{
			if (e != null)
			{
				e.SetFlags(ElementFlags.Hot, false);
				var ch = e.Children;
				if (ch != null)
					for (int i = 0; i < ch.Count; i++)
						TurnHotOff(ch[i]);
			}
		}

		private void SetChildrenDirty(bool layoutOnly)
		{
			if (HasChildren)
			{
				foreach (Element e in Children)
				{
					if ((e != null) && !e.IsDirty)
					{
						// With layoutOnly set, ContentElement children and their subtrees keep
						// their state. Already-dirty children are skipped, which also stops the
						// recursion below them.
						if (!layoutOnly || !(e is ContentElement))
						{
							e.SetFlags(ElementFlags.Dirty, true);
							e.SetChildrenDirty(layoutOnly);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the parent reference of this element. When attached, the right-to-left setting
		/// is inherited if needed, constants are rescaled to the device DPI and the element is marked dirty.
		/// </summary>
		/// <exception cref="ArgumentException">The element already belongs
		/// to another parent element!</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetParent(Element parent)
		{
			// An element can belong to only one parent. Passing null detaches it, and setting the
			// same parent again is allowed.
			if ((_parent != null) && (parent != null) && (_parent != parent))
				throw new ArgumentException("Element is already a child of another Element.");
			_parent = parent;
			if (parent != null)
			{
				// On attach, the element takes the parent's right-to-left value if it inherits it,
				// and it is scaled from 96 DPI to the host's DPI.
				if (InheritedRtl)
					InnerSetRtl(parent.RightToLeft);
				RescaleConstantsForDpi(GetDeviceDPI());
				SetDirty();
			}
			else
			{
				// On detach, the recorded DPI goes back to the default so the next attach scales
				// from scratch. FinalizeUI lets subclasses release resources.
				_lastDPI = DEFAULT_DPI;
				FinalizeUI();
			}
		}

		/// <summary>
		/// Gets whether the specified flags are set.
		/// </summary>
		public bool GetFlags(ElementFlags flags)
		{
			// True only when every requested bit is set. For a combined mask this means "all", not
			// "any".
			return (_flags & flags) == flags;
		}

		/// <summary>
		/// Sets the specified flags.
		/// </summary>
		/// <returns>True if any flag was changed.</returns>
		public bool SetFlags(ElementFlags flags, bool value)
		{
			return SetFlags(flags, value, true);
		}

		/// <summary>
		/// Sets the specified flags.
		/// </summary>
		/// <returns>True if any flag was changed.</returns>
		public bool SetFlags(ElementFlags flags, bool value, bool notify)
		{
			var oldFlags = _flags;
			if (value)
				_flags |= flags;
			else
				_flags &= ~flags;
			// OnStateChanged runs only when a bit really changed, and it receives the flags from
			// before the change.
			if (_flags != oldFlags)
			{
				if (notify)
					OnStateChanged(oldFlags);
                return true;
			}
			return false;
		}

		/// <summary>
		/// Gets whether any of the ElementFlags.AutoWidth and ElementFlags.AutoHeight flags are set.
		/// </summary>
		public bool AutoSize
		{
			get
			{
				return (_flags & (ElementFlags.AutoWidth | ElementFlags.AutoHeight)) != 0;
			}
		}

		/// <summary>
		/// Gets or sets whether the width is calculated automatically based on its parent's width.
		/// </summary>
		public bool AutoWidth
		{
			get
			{
				return GetFlags(ElementFlags.AutoWidth);
			}
			set
			{
				SetFlags(ElementFlags.AutoWidth, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the height is calculated automatically based on its parent's height.
		/// </summary>
		public bool AutoHeight
		{
			get
			{
				return GetFlags(ElementFlags.AutoHeight);
			}
			set
			{
				SetFlags(ElementFlags.AutoHeight, value);
			}
		}

		/// <summary>
		/// Updates width.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetWidth(int width)
		{
			// Unlike Width, this only grows or shrinks elements in auto-width mode and leaves the
			// flag alone. Negative values are ignored.
			if ((width > -1) && (_bounds.Width != width) && (AutoWidth))
			{
				_bounds.Width = width;
				SetDirty(true, true);
			}
		}

		/// <summary>
		/// Updates height.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetHeight(int height)
		{
			if ((height > -1) && (_bounds.Height != height) && (AutoHeight))
			{
				_bounds.Height = height;
				SetDirty(true, true);
			}
		}

		/// <summary>
		/// Updates size.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSize(int width, int height)
		{
			SetWidth(width);
			SetHeight(height);
		}

		/// <summary>
		/// Updates size.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSize(Size sz)
		{
			SetWidth(sz.Width);
			SetHeight(sz.Height);
		}

		/// <summary>
		/// Updates the element size to content.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SetSizeToContent(int width, int height, bool updateChildren)
		{
			bool dirty = false;
			if ((width > -1) && (_bounds.Width != width) && (AutoWidth))
			{
				_bounds.Width = width;
				dirty = true;
			}
			if ((height > -1) && (_bounds.Height != height) && (AutoHeight))
			{
				_bounds.Height = height;
				dirty = true;
			}
			if (dirty)
			{
				// Marks the element and every ancestor dirty without invalidating. Unlike
				// SetDirty, it does not stop at hidden ancestors. Children are marked only one
				// level deep and only when asked.
				SetFlags(ElementFlags.Dirty, true);
				for (Element e = Parent; e != null; e = e.Parent)
					e.SetFlags(ElementFlags.Dirty, true);
				if (updateChildren && HasChildren)
				{
					foreach (Element e in Children)
						if (!e.IsDirty && e.Visible && !(e is ContentElement))
							e.SetFlags(ElementFlags.Dirty, true);
				}
				return true;
			}
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBounds(Graphics g, Rectangle r)
		{
			// Setting Width and Height clears the auto flags for non-negative values. They are
			// saved here and restored after layout, so explicit bounds do not turn auto-sizing off
			// for good.
			bool aw = AutoWidth;
			bool ah = AutoHeight;
			Left = r.X;
			Top = r.Y;
			Width = r.Width;
			Height = r.Height;
			Layout(g);
			SetFlags(ElementFlags.AutoHeight, ah);
			SetFlags(ElementFlags.AutoWidth, aw);
			// Layout may have marked the element dirty again. Clearing the mark here leaves the
			// element clean at the bounds just set.
			SetDirty(false);
		}

		/// <summary>
		/// Gets specified <see cref="Image"/> from assembly resource, if image is not found
		/// it will return null.
		/// </summary>
		/// <param name="name">Name of the resource image.</param>
		/// <returns><see cref="Image"/></returns>
		public static Image GetImageResource(string name)
		{
			return ResourceLoader.GetImage(name);
		}

	    /// <summary>
	    /// Gets specified <see cref="Bitmap"/> from assembly resource, if bitmap is not found
	    /// it will return null.
	    /// </summary>
	    /// <param name="name">Name of the resource image.</param>
	    /// <returns><see cref="Bitmap"/></returns>
	    public static Bitmap GetBitmapResource(string name)
	    {
	        return (Bitmap)ResourceLoader.GetImage(name);
	    }

	    /// <summary>
	    /// Finds an <see cref="Element"/> that can respond to a mnemonic.
	    /// </summary>
	    /// <remarks>The <see cref="Element"/> display text needs to be
	    /// a string object for mnemonic mapping to work.</remarks>
	    /// <param name="e">The parent <see cref="Element"/>.</param>
	    /// <param name="charCode">Mnemonic  key taken from the keyboard.</param>
	    /// <returns>An <see cref="Element"/> instance or <see langword="null"/>
	    /// if none could be found.</returns>
	    public static IMnemonicElement FindMnemonic(Element e, char charCode)
		{
			// Hidden or disabled elements and their whole subtrees never answer mnemonics.
			if (!e.IsVisible || !e.IsEnabled)
				return null;
			// Only content whose style explicitly shows the hotkey prefix takes part. A match
			// returns the nearest ancestor that implements IMnemonicElement, not the content
			// itself.
			if (e is ContentElement ce && ce.RenderStyle.HotkeyPrefix == System.Drawing.Text.HotkeyPrefix.Show)
			{	//prefix usage must be set explicitly
				var caption = ce.GetValue() as string;
				if ((caption != null) && Control.IsMnemonic(charCode, caption))
                {
					var table = ce.GetParentOfType(typeof (IMnemonicElement)) as IMnemonicElement;
                    if (table != null)
						return table;
                }
			}
			if (e.HasChildren)
				foreach (Element child in e.Children)
                {
					var target = FindMnemonic(child, charCode);
                    if (target != null)
						return target;
                }
			return null;
		}

		/// <summary>
		/// Computes the location of the specified screen point into element coordinates.
		/// </summary>
		/// <param name="p">The screen coordinate point to convert.</param>
		/// <returns>The point <paramref name="p"/> converted from screen coordinates to this element's coordinates.</returns>
		public Point PointToClient(Point p)
		{
			p = HostControl.PointToClient(p);
			// Coordinates are taken relative to the root, so scroll offsets are not included.
			var r = GetBounds(null);
			p.Offset(-r.X, -r.Y);
			return p;
		}

		/// <summary>
		/// Computes the location of the specified client point into screen coordinates.
		/// </summary>
		/// <param name="p">The client coordinate point to convert.</param>
		/// <returns>The screen coordinates of <paramref name="p"/> if it were a client coordinate point.</returns>

		public Point PointToScreen(Point p)
		{
			p = HostControl.PointToScreen(p);
			p.Offset(GetBounds(null).Location);
			return p;
		}

        /// <summary>
        /// Rescales dimensions from the default DPI to the specified device DPI.
        /// </summary>
        /// <param name="deviceDpi">The device DPI.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RescaleConstantsForDpi(int deviceDpi)
		{
			RescaleConstantsForDpi(DEFAULT_DPI, deviceDpi);
		}

		protected int GetDeviceDPI()
		{ 
			return (HostControl is Control vi) ? vi.GetDeviceDpi() : DEFAULT_DPI;
		}

		private int GetActualDPI()
		{
			// 96 DPI is treated as "not yet known" and replaced by the host's current DPI, which
			// is then cached.
			int actualDPI = _lastDPI;
			if (_lastDPI == DEFAULT_DPI)
				actualDPI = GetDeviceDPI();
			_lastDPI = actualDPI;
			return actualDPI;
		}

		protected void ScaleToDeviceDPI(Style value)
		{
			int actualDPI = GetActualDPI();
			if (actualDPI != DEFAULT_DPI)
			{
				value.BackImagePadding = ScaleToDPI(value.BackImagePadding, actualDPI);
				value.Border = ScaleToDPI(value.Border, actualDPI);
				value.ChildSpacing = ScaleToDPI(value.ChildSpacing, actualDPI);
				value.Margins = ScaleToDPI(value.Margins, actualDPI);
				value.Padding = ScaleToDPI(value.Padding, actualDPI);
			}
		}

		protected int ScaleToDeviceDPI(int value)
		{ 
			int actualDPI = GetActualDPI();
			if (actualDPI != DEFAULT_DPI)
				return ScaleToDPI(value, actualDPI);
			return value;
		}

		protected Size ScaleToDeviceDPI(Size value)
		{
			int actualDPI = GetActualDPI();
			if (actualDPI != DEFAULT_DPI)
				return ScaleToDPI(value, actualDPI);
			return value;
		}

		protected Thickness ScaleToDeviceDPI(Thickness value)
		{
			int actualDPI = GetActualDPI();
			if (actualDPI != DEFAULT_DPI)
				return ScaleToDPI(value, actualDPI);
			return value;
		}

		protected void ScaleToDPI(Style value, int dpi)
		{
			value.BackImagePadding = ScaleToDPI(value.BackImagePadding, dpi);
			value.Border = ScaleToDPI(value.Border, dpi);
			value.ChildSpacing = ScaleToDPI(value.ChildSpacing, dpi);
			value.Margins = ScaleToDPI(value.Margins, dpi);
			value.Padding = ScaleToDPI(value.Padding, dpi);
		}

		protected int ScaleToDPI(int value, int dpi)
		{
            // The result is truncated, not rounded. For example, 5 at 144 DPI is 7.5, which
            // becomes 7.
            return (int)(value * (dpi / (double)DEFAULT_DPI));
		}

		protected Size ScaleToDPI(Size value, int dpi)
		{
			return new Size(ScaleToDPI(value.Width, dpi), ScaleToDPI(value.Height, dpi));
		}

		protected Thickness ScaleToDPI(Thickness value, int dpi)
		{
			return new Thickness(ScaleToDPI(value.Left, dpi), ScaleToDPI(value.Top, dpi), ScaleToDPI(value.Right, dpi), ScaleToDPI(value.Bottom, dpi));
		}
    }

    #endregion static helper methods
}
