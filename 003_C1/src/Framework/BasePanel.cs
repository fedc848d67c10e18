using System;
using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Base class of the elements that hold child elements (stack, flow, grid, paragraph panels):
	/// keeps the children and the layout steps that place, align and size to them.
	/// </summary>
	public class BasePanel : Element
	{
		/// <summary>The child elements.</summary>
		protected ElementList _children;

		/// <summary>
		/// Initializes a new panel with the specified style.
		/// </summary>
		public BasePanel(Style style) : base(style)
		{
			_children = new ElementList(this);
		}

		/// <summary>
		/// Initializes a new panel with no style.
		/// </summary>
		public BasePanel() : this(null)
		{
		}

		/// <summary>
		/// Gets or sets the child elements.
		/// </summary>
		public override ElementList Children
		{
			get { return _children; }
			set
			{
				_children = value ?? new ElementList(this);
				foreach (Element e in _children)
					if (e != null)
						e.SetParent(this);
				SetDirty();
			}
		}

		/// <summary>
		/// Lays out the children, aligns them and sizes the panel to them.
		/// </summary>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				LayoutChildren(g);
				AlignChildren(g);
				SetDirty(false);
			}
		}

		/// <summary>
		/// Lays out each visible child that needs it where it stands and sizes the panel to their extent;
		/// panels override it to place the children.
		/// </summary>
		protected virtual void LayoutChildren(Graphics g)
		{
			// Children stand in the panel's bounds; the content area starts at the padding, border and margins.
			Point p = ContentBounds.Location;
			Size size = Size.Empty;
			foreach (Element e in Children)
				if (e != null && e.Visible)
				{
					if (e.IsDirty)
						e.Layout(g);
					size = new Size(Math.Max(size.Width, e.Left + e.Width - p.X), Math.Max(size.Height, e.Top + e.Height - p.Y));
				}
			SizeToContent(g, false, size);
		}

		/// <summary>
		/// Moves the children to the alignment of the style; nothing is moved here.
		/// </summary>
		protected virtual void AlignChildren(Graphics g)
		{
		}

		/// <summary>
		/// Sizes an auto-sized panel to its content: the content size plus padding, border and margins.
		/// </summary>
		/// <param name="g">The graphics used for layout.</param>
		/// <param name="updateChildren">Whether the children are laid out again when the size changes.</param>
		/// <param name="contentSize">The size of the content.</param>
		protected void SizeToContent(Graphics g, bool updateChildren, Size contentSize)
		{
			Rectangle r = RenderStyle.Inflate(new Rectangle(Point.Empty, contentSize));
			SetSizeToContent(r.Width, r.Height, updateChildren);
		}

		/// <summary>
		/// Moves the children first..first+count-1 as one group to the horizontal alignment within r.
		/// </summary>
		protected void AlignHorizontally(Rectangle r, Alignment align, int first, int count)
		{
			int left = int.MaxValue, right = int.MinValue;
			for (int i = first; i < first + count; i++)
			{
				Element e = Children[i];
				if (e.Visible)
				{
					left = Math.Min(left, e.Left);
					right = Math.Max(right, e.Left + e.Width);
				}
			}
			if (left > right)
				return;
			// Right to left, the near side is the right edge.
			bool far = align == Alignment.Far;
			if (RightToLeft && (align == Alignment.Far || align == Alignment.Near))
				far = !far;
			int dx;
			if (align == Alignment.Center)
				dx = r.X + (r.Width - (right - left)) / 2 - left;
			else
				dx = far ? r.Right - right : r.X - left;
			if (dx != 0)
				Children.Offset(dx, 0, first, count);
		}

		/// <summary>
		/// Moves the children first..first+count-1 as one group to the vertical alignment within r.
		/// </summary>
		protected void AlignVertically(Rectangle r, Alignment align, int first, int count)
		{
			int top = int.MaxValue, bottom = int.MinValue;
			for (int i = first; i < first + count; i++)
			{
				Element e = Children[i];
				if (e.Visible)
				{
					top = Math.Min(top, e.Top);
					bottom = Math.Max(bottom, e.Top + e.Height);
				}
			}
			if (top > bottom)
				return;
			int dy;
			if (align == Alignment.Center)
				dy = r.Y + (r.Height - (bottom - top)) / 2 - top;
			else if (align == Alignment.Far)
				dy = r.Bottom - bottom;
			else
				dy = r.Y - top;
			if (dy != 0)
				Children.Offset(0, dy, first, count);
		}
	}
}
