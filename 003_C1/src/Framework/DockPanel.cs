using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Panel that docks its children to its edges in the order they were added; a child added
	/// without a dock style fills the space that is left.
	/// </summary>
	public class DockPanel : BasePanel
	{
		private readonly Dictionary<Element, DockStyle> _dock = new Dictionary<Element, DockStyle>();

		/// <summary>
		/// Initializes a new dock panel with the specified style.
		/// </summary>
		public DockPanel(Style style) : base(style)
		{
		}

		/// <summary>
		/// Initializes a new dock panel with no style.
		/// </summary>
		public DockPanel() : this(null)
		{
		}

		/// <summary>
		/// Adds a child docked to the given edge.
		/// </summary>
		public void AddChild(Element child, DockStyle dock)
		{
			_dock[child] = dock;
			Children.Add(child);
		}

		/// <summary>
		/// Gets the dock style of a child; <see cref="DockStyle.Fill"/> for a child added without one.
		/// </summary>
		public DockStyle GetDock(Element child)
		{
			DockStyle dock;
			return _dock.TryGetValue(child, out dock) && dock != DockStyle.None ? dock : DockStyle.Fill;
		}

		/// <summary>
		/// Places the children: each docked child, in the order they were added, takes a strip of the
		/// remaining space at its edge; the children that fill share what remains.
		/// </summary>
		protected override void LayoutChildren(Graphics g)
		{
			Rectangle r = ContentBounds;
			foreach (bool fill in new[] { false, true })
			{
				foreach (Element e in Children)
				{
					if (e == null || !e.Visible || (GetDock(e) == DockStyle.Fill) != fill)
						continue;
					DockStyle dock = GetDock(e);
					bool aw = e.AutoWidth, ah = e.AutoHeight;
					bool fullWidth = dock == DockStyle.Top || dock == DockStyle.Bottom || (fill && !AutoWidth);
					bool fullHeight = dock == DockStyle.Left || dock == DockStyle.Right || (fill && !AutoHeight);
					if (fullWidth)
						e.Width = r.Width;
					if (fullHeight)
						e.Height = r.Height;
					e.AutoWidth = aw && !fullWidth;
					e.AutoHeight = ah && !fullHeight;
					e.Layout(g);
					switch (dock)
					{
						case DockStyle.Top:
							e.Location = r.Location;
							r.Y += e.Height;
							r.Height -= e.Height;
							break;
						case DockStyle.Bottom:
							e.Location = new Point(r.X, r.Bottom - e.Height);
							r.Height -= e.Height;
							break;
						case DockStyle.Left:
							e.Location = r.Location;
							r.X += e.Width;
							r.Width -= e.Width;
							break;
						case DockStyle.Right:
							e.Location = new Point(r.Right - e.Width, r.Y);
							r.Width -= e.Width;
							break;
						default:
							e.Location = r.Location;
							break;
					}
					e.SetFlags(ElementFlags.AutoWidth, aw, false);
					e.SetFlags(ElementFlags.AutoHeight, ah, false);
				}
			}
			// An auto-sized panel takes the size of the box around its children.
			Rectangle content = ContentBounds, box = new Rectangle(content.Location, Size.Empty);
			foreach (Element e in Children)
				if (e != null && e.Visible)
					box = Rectangle.Union(box, e.Bounds);
			SizeToContent(g, false, new Size(box.Right - content.X, box.Bottom - content.Y));
		}
	}
}
