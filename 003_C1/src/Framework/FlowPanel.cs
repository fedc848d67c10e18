using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>Arranges its children into rows or columns.</summary>
	public class FlowPanel : BasePanel
    {
		/// <summary>
		/// Creates a new <c>FlowPanel</c> with the specified style and orientation.
		/// </summary>
		/// <param name="style">The element style.</param>
		/// <param name="horizontal">True for horizontal orientation, false for vertical orientation.</param>
		public FlowPanel(Style style, bool horizontal) : base()
        {
            Style = style;
			SetFlags(ElementFlags.Horizontal, horizontal);
        }

		/// <summary>
		/// Creates a new vertical <c>FlowPanel</c> with the specified style.
		/// </summary>
		/// <param name="style">The element style.</param>
		public FlowPanel(Style style) : this(style, false)
		{
		}

		/// <summary>
		/// Creates a new horizontal or vertical <c>FlowPanel</c>.
		/// </summary>
		public FlowPanel(bool horizontal) : this(null, horizontal)
		{
		}

		/// <summary>
		/// Creates a new vertical <c>FlowPanel</c>.
		/// </summary>
		public FlowPanel() : this(null, false)
		{
		}

		/// <summary>
		/// Gets or sets the orientation of this <c>FlowPanel</c>.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return (GetFlags(ElementFlags.Horizontal)) ? Orientation.Horizontal : Orientation.Vertical;
			}

			set
			{
				if(SetFlags(ElementFlags.Horizontal, value == Orientation.Horizontal))
					SetDirty();
			}
		}

		/// <summary>
		/// Positions the child elements of this element, relative.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to perform rendering on.</param>
		protected override void LayoutChildren(Graphics g)
		{
			// Children wrap to a new row or column when the next one would cross the content edge.
			// A row that is still empty never wraps, so an element wider than the panel takes a
			// row by itself. Zero-size elements are placed but do not advance the cursor or end an
			// empty row.
			if(IsDirty)
			{
				Rectangle r = ContentBounds;
				Point p = r.Location;
				bool horizontal = GetFlags(ElementFlags.Horizontal);
				Style style = RenderStyle;
				int childSpacingX = style.ChildSpacing.Width;
				int childSpacingY = style.ChildSpacing.Height;

				// cache bool member variables
				bool rightToLeft = this.RightToLeft;

				// measure first column/row width
				int maxLength = 0;
				bool emptyRow = true;
				// Right-to-left flow starts at the right edge and moves left. A vertical layout
				// first gets a huge width, so columns never run out of room, and is moved back
				// into place after the loop.
				if (rightToLeft)
				{
					if (!horizontal)
						r.Width = 1000000;
					p.X += r.Width;
				}

				foreach(Element elt in Children)
				{
					if(elt.Visible)
					{
						// update child size if needed
						if(elt.IsDirty)
							elt.Layout(g);

						if (!rightToLeft)
						{
							if(horizontal)
							{
								if(!emptyRow && (p.X + elt.Width) > r.Right)
								{
									emptyRow = true;
									p.Y += maxLength + childSpacingY;
									p.X = r.X;
									maxLength = 0;
								}

								elt.Location = p;
								if (elt.Width > 0)
								{
									emptyRow = false;
									maxLength = Math.Max(maxLength, elt.Height);
									p.X += elt.Width + childSpacingX;
								}
							}
							else
							{
								if(!emptyRow && (p.Y + elt.Height) > r.Bottom)
								{
									emptyRow = true;
									p.X += maxLength + childSpacingX;
									p.Y = r.Y;
									maxLength = 0;
								}

								elt.Location = p;
								if (elt.Height > 0)
								{
									emptyRow = false;
									maxLength = Math.Max(maxLength, elt.Width);
									p.Y += elt.Height + childSpacingY;
								}
							}
						}
						else
						{
							if(horizontal)
							{
								if(!emptyRow && (p.X - elt.Width) < r.X)
								{
									emptyRow = true;
									p.Y += maxLength + childSpacingY;
									p.X = r.Right;
									maxLength = 0;
								}

								elt.Location = new Point(p.X - elt.Width, p.Y);
								if (elt.Width > 0)
								{
									emptyRow = false;
									maxLength = Math.Max(maxLength, elt.Height);
									p.X -= elt.Width + childSpacingX;
								}
							}
							else
							{
								if(!emptyRow && (p.Y + elt.Height) > r.Bottom)
								{
									emptyRow = true;
									p.X -= maxLength + childSpacingX;
									p.Y = r.Y;
									maxLength = 0;
								}
								
								elt.Location = new Point(p.X - elt.Width, p.Y);
								if (elt.Height > 0)
								{
									emptyRow = false;
									maxLength = Math.Max(maxLength, elt.Width);
									p.Y += elt.Height + childSpacingY;
								}
							}
						}
					}
				}

				// adjust item collection positions
				if (rightToLeft && !horizontal)
				{
					// set total width
					if (emptyRow)
						p.X += childSpacingX;
					else
						p.X -= maxLength;
					int deltaX = p.X - r.X;
					foreach (Element elt in Children)
					{
						if (elt.Visible)
						{
							p = elt.Location;
							p.X -= deltaX;
							elt.Location = p;
						}
					}
				}
			}
		}

		/// <summary>
		/// Positions the child elements of this element, absolute.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to perform rendering on.</param>
		protected override void AlignChildren(Graphics g)
		{
			// Rows are found again from positions: a new row starts when a visible child's Top
			// goes below the first child's Top. Each run of children is aligned as a group. Near
			// and None alignment leave the layout positions unchanged.
			if (HasChildren)
			{
				Style style = RenderStyle;
				Rectangle r = ContentBounds;

				// skip initial invisible elements
				int j = 0;
				while (j < Children.Count && !Children[j].Visible)
					j++;
				if (j < Children.Count)
				{
					if(GetFlags(ElementFlags.Horizontal))
					{
						Alignment align = style.HorizontalAlignment;
						if ((align != Alignment.None) && (align != Alignment.Near))
						{
							int top = Children[j].Top;
							for(int i = j + 1; i < Children.Count; i++)
							{
								Element elt = Children[i];
								if(elt.Visible && elt.Top > top)
								{
									AlignHorizontally(r, align, j, i - j);
									j = i;
									top = elt.Top;
								}
							}
							AlignHorizontally(r, align, j, Children.Count - j);
						}
					}
					else
					{
						Alignment align = style.VerticalAlignment;
						if ((align != Alignment.None) && (align != Alignment.Near))
						{
							Element elt = Children[j];
							int pos = elt.Left;
							if (!RightToLeft)
							{
								for(int i = (j + 1); i < Children.Count; i++)
								{
									elt = Children[i];
									if(elt.Visible && elt.Left > pos)
									{
										AlignVertically(r, align, j, i - j);
										j = i;
										pos = elt.Left;
									}
								}
							}
							else
							{
								// In right-to-left mode columns are laid out going left, so a new
								// column starts when a child's right edge falls left of the
								// current one.
								pos += elt.Width;
								for(int i = (j + 1); i < Children.Count; i++)
								{
									elt = Children[i];
									if(elt.Visible && (elt.Left + elt.Width) < pos)
									{
										AlignVertically(r, align, j, i - j);
										j = i;
										pos = elt.Left + elt.Width;
									}
								}
							}
							AlignVertically(r, align, j, Children.Count - j);
						}
					}
				}
			}
		}
    }
}
