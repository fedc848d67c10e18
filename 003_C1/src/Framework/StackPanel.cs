using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents a panel which arranges elements into a single line that can be
	/// oriented vertically or horizontally.
	/// </summary>
	public class StackPanel : BasePanel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StackPanel"/> class
		/// with a specified style and orientation.
		/// </summary>
		/// <param name="style">The style for the panel.</param>
		/// <param name="horizontal"> A value indicates whether the panel is horizontal.</param>
		public StackPanel(Style style, bool horizontal)
		{
			Style = style;
			SetFlags(ElementFlags.Horizontal, horizontal);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StackPanel"/> class
		/// with a specified orientation.
		/// </summary>
		/// <param name="horizontal"> A value indicates whether the panel is horizontal.</param>
		public StackPanel(bool horizontal) : this(null, horizontal)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StackPanel"/> class
		/// with a specified style.
		/// </summary>
		/// <param name="style">The style.</param>
		public StackPanel(Style style) : this(style, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StackPanel"/> class.
		/// </summary>
		public StackPanel() : this(null, false)
		{
		}


		/// <summary>
		/// Gets or sets the orientation of the panel's layout. The default is Vertical.
		/// </summary>
        [System.ComponentModel.DefaultValue(Orientation.Vertical)]
		public Orientation Orientation
		{
			// Orientation is stored in the Horizontal element flag, not in a separate field.
			get { return GetFlags(ElementFlags.Horizontal) ? Orientation.Horizontal : Orientation.Vertical; }
			set 
			{
				// Layout is marked dirty only when the flag actually changes.
				if (SetFlags(ElementFlags.Horizontal, value == Orientation.Horizontal))
					SetDirty();
			}
		}


		/// <summary>
		/// Lays out the panel to a specified graphics object.
		/// </summary>
		/// <param name="g">The graphics object used for layout.</param>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				// Children must be placed and sized before alignment moves them.
				LayoutChildren(g);
				AlignChildren(g);
				SetDirty(false);
			}
		}

		/// <summary>
		/// Arranges the children of the panel
		/// </summary>
		/// <param name="g">The graphics object used for layout.</param>
		protected override void LayoutChildren(Graphics g)
		{
			Rectangle r = ContentBounds;
			Point p = r.Location;
			Size maxSize = Size.Empty;

			Style s = RenderStyle;
			int cx = s.ChildSpacing.Width;
			int cy = s.ChildSpacing.Height;
			bool horz = GetFlags(ElementFlags.Horizontal);
			bool isFirst = true;

			// HACK: to aling horz panel's children vertically, they must be dirty
			if (horz && s.VerticalAlignment == Alignment.Spread ||
				!horz && s.HorizontalAlignment == Alignment.Spread)
			{
				foreach (object c in Children)
				{
					((Element)c).SetFlags(ElementFlags.Dirty, true);
				}
			}

			if (!RightToLeft)
			{
				foreach (Element e in Children)
				{
					if (e.Visible)
					{
						if (e.IsDirty)
						{
							bool autoSized = false;

							if (horz && s.VerticalAlignment == Alignment.Spread)
							{
								// Only a fixed-size panel stretches auto-height children to its
								// height first, and the child's auto flag is put back after
								// layout.
								if (!AutoHeight && e.AutoHeight)
								{
									autoSized = true;
									e.Height = r.Height;
								}
								e.Layout(g);

								// HACK: to restore the autoheight flag after layout
								// some content may set AutoResize to false after layout (ImageElement)
								if (autoSized)
									e.SetFlags(ElementFlags.AutoHeight, true, false);
							}
							else if (!horz && s.HorizontalAlignment == Alignment.Spread)
							{
								// Same as the vertical case for columns: a fixed-width panel
								// stretches auto-width children to its width before their layout.
								if (!AutoWidth && e.AutoWidth)
								{
									autoSized = true;
									e.Width = r.Width;
								}
								e.Layout(g);

								// HACK: to restore the autowidth flag after layout
								// some content may set AutoResize to false after layout (ImageElement)
								if (autoSized)
									e.SetFlags(ElementFlags.AutoWidth, true, false);
							}
							else
							{
								e.Layout(g);
							}
						}

						e.Location = p;

						if (horz)
						{
							// Children with zero size along the stack axis take no space and add
							// no spacing.
							if (e.Width > 0)
							{
								isFirst = false;
								p.X += e.Width + cx;
							}
							if (e.Height > maxSize.Height)
								maxSize.Height = e.Height;
						}
						else
						{
							if (e.Height > 0)
							{
								isFirst = false;
								p.Y += e.Height + cy;
							}
							if (e.Width > maxSize.Width)
								maxSize.Width = e.Width;
						}
					}
				}

				if (horz)
				{
					// Spacing is added after every sized child, so one trailing gap is removed.
					// When no child had size, nothing is removed.
					if (!isFirst)
						p.X -= cx;
					maxSize.Width = p.X - r.X;
				}
				else
				{
					if (!isFirst)
						p.Y -= cy;
					maxSize.Height = p.Y - r.Y;
				}
			}
			else
			{
				// Right-to-left stacking starts at the right content edge. Each child's left edge
				// is the pen position minus its width.
				p.X += r.Width;
				// Tracks the leftmost child edge so an auto-width panel can shift all children
				// back into its content area.
				int left = p.X;

				foreach (Element e in Children)
				{
					if (e.Visible)
					{
						if (e.IsDirty)
						{
							bool autoSized = false;

							if (horz && s.VerticalAlignment == Alignment.Spread)
							{
								if (!AutoHeight && e.AutoHeight)
								{
									autoSized = true;
									e.Height = r.Height;
								}
								e.Layout(g);

								// HACK: to restore the autoheight flag after layout
								// some content may set AutoResize to false after layout (ImageElement)
								if (autoSized)
									e.SetFlags(ElementFlags.AutoHeight, true, false);
							}
							else if (!horz && s.HorizontalAlignment == Alignment.Spread)
							{
								if (!AutoWidth && e.AutoWidth)
								{
									autoSized = true;
									e.Width = r.Width;
								}
								e.Layout(g);

								// HACK: to restore the autowidth flag after layout
								// some content may set AutoResize to false after layout (ImageElement)
								if (autoSized)
									e.SetFlags(ElementFlags.AutoWidth, true, false);
							}
							else
							{
								e.Layout(g);
							}
						}

						int eleft = p.X - e.Width;
						e.Location = new Point(eleft, p.Y);
						if (eleft < left)
							left = eleft;

						if (horz)
						{
							if (e.Width > 0)
							{
								isFirst = false;
								p.X -= e.Width + cx;
							}
							if (e.Height > maxSize.Height)
								maxSize.Height = e.Height;
						}
						else
						{
							if (e.Height > 0)
							{
								isFirst = false;
								p.Y += e.Height + cy;
							}
							if (e.Width > maxSize.Width)
								maxSize.Width = e.Width;
						}
					}
				}

				if (horz)
				{
					// The trailing gap is removed, restoring the pen to the left edge of the last
					// sized child.
					if (!isFirst)
						p.X += cx;
					maxSize.Width = r.Right - p.X;
				}
				else
				{
					if (!isFirst)
						p.Y -= cy;
					maxSize.Height = p.Y - r.Y;
				}

				// RTL Auto-Width - have to layout again since the origins were calculated with width=0
				if (AutoWidth)
				{
					// With auto width, the origins were computed while the panel had its old
					// width, so children shift to start at the content left edge. For example,
					// left -30 with r.X 0 moves every child right by 30.
					int dx = r.X - left;
					if (dx != 0)
					{
						foreach (Element e in Children)
						{
							if (e.Visible)
								e.Location = new Point(e.Left + dx, e.Top);
						}
					}
				}
			}

			SizeToContent(g, false, maxSize);
		}

		/// <summary>
		/// Performs the transform to align children.
		/// </summary>
		/// <param name="g">The graphics object used for transform.</param>
		protected override void AlignChildren(Graphics g)
		{
			if (HasChildren)
			{
				Rectangle r = ContentBounds;
				Style s = RenderStyle;

				if (GetFlags(ElementFlags.Horizontal))
				{
					Alignment a = s.VerticalAlignment;
					if (a != Alignment.Near && a != Alignment.Near_All)
					{
						if (a == Alignment.Spread)
						{
							AlignSpread(g, false);
						}
						else
						{
							for (int i = 0; i < Children.Count; i++)
							{
								AlignVertically(r, a, i, 1);
							}
						}
					}

					a = s.HorizontalAlignment;
					if (a != Alignment.Near && a != Alignment.Near_All)
					{
						// Along the stack axis, Spread stretches only when there is a single
						// child. Otherwise the whole group is aligned as one.
						if (a == Alignment.Spread && Children.Count == 1)
						{
							AlignSpread(g, true);
						}
						else
						{
							AlignHorizontally(r, a, 0, Children.Count);
						}
					}
				}
				else
				{
					Alignment a = s.HorizontalAlignment;
					if (a != Alignment.Near && a != Alignment.Near_All)
					{
						if (a == Alignment.Spread)
						{
							AlignSpread(g, true);
						}
						else
						{
							// Across the stack axis, each child is aligned on its own within the
							// panel.
							for (int i = 0; i < Children.Count; i++)
							{
								AlignHorizontally(r, a, i, 1);
							}
						}
					}

					a = s.VerticalAlignment;
					if (a != Alignment.Near && a != Alignment.Near_All)
					{
						if (a == Alignment.Spread && Children.Count == 1)
						{
							AlignSpread(g, false);
						}
						else
						{
							AlignVertically(r, a, 0, Children.Count);
						}
					}
				}
			}
		}

		private void AlignSpread(Graphics g, bool horizontal)
		{
			Size size = ContentBounds.Size;
			bool rtl = RightToLeft;

			foreach (Element e in Children)
			{
				if (e.Visible)
				{
					Rectangle r = e.Bounds;
					if (!horizontal)
					{
						r.Height = size.Height;
					}
					else if (!rtl)
					{
						r.Width = size.Width;
					}
					else
					{
						// A right-to-left stretch keeps the right edge fixed and grows the child
						// leftward to the full content width.
						int dx = size.Width - r.Width;
						r.Width += dx;
						r.X -= dx;
					}
					e.SetBounds(g, r);
				}
			}
		}
	}
}
