using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;

namespace C1.Framework
{
	/// <summary>
	/// A row for the <see cref="GridPanel"/> element.
	/// </summary>
    public class GridRow : BasePanel
    {
		private int _index;
		private int _spanHeight;
		private ArrayList _spans;

		/// <summary>
		/// Creates a new <c>GridRow</c>.
		/// </summary>
		public GridRow()
		{
		}

		/// <summary>
		/// Gets the <see cref="GridPanel"/> that owns this element.
		/// </summary>
		public GridPanel Grid
        {
            get
            {
				return (GridPanel)Parent;
            }
        }

		/// <summary>
		/// Returns a <see cref="GridCell"/> indexed to the specified column.
		/// </summary>
		public GridCell this[int col]
        {
            get
            {
                return new GridCell(this, col);
            }
        }

		/// <summary>
		/// Gets the index of this row within its grid.
		/// </summary>
		public int Index
        {
			get
			{
				// The cached index is rebuilt for every row whenever it is stale, so lookups stay
				// cheap until rows are inserted or removed.
				ElementList rows = Parent.Children;
				if (_index < 0 || _index >= rows.Count || rows[_index] != this)
				{
					int i = 0;
					foreach (GridRow row in rows)
						row._index = i++;
				}
				return _index;
			}
        }

		/// <summary>
		/// Do not use this property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int SpanHeight
        {
			get
			{
				return _spanHeight;
			}
			set
			{
				_spanHeight = value;
			}
        }

		internal bool HasSpans
		{
			get { return (_spans != null && _spans.Count > 0); }
		}

		internal int GetCellSpan(int column, bool rowSpan)
		{
			if (_spans == null || column >= _spans.Count)
				return 1;

			CellSpanInfo spans = (CellSpanInfo)_spans[column];
			int span = (rowSpan) ? spans.RowSpan : spans.ColSpan;

			// support uninitialized value of zero
			return Math.Max(1, span);
		}

		internal void SetCellSpan(int column, bool rowSpan, int value)
		{
			if (_spans == null)
				_spans = new ArrayList();
			while (column >= _spans.Count)
				_spans.Add(new CellSpanInfo());

			CellSpanInfo spans = (CellSpanInfo)_spans[column];
			if (rowSpan)
				spans.RowSpan = value;
			else
				spans.ColSpan = value;
			// The copy is stored back after it is modified, since the element taken from the list
			// may be a copy rather than the stored entry.
			_spans[column] = spans;
			SetDirty();
		}

		/// <summary>
		/// Renders the element clipped to given bounds.
		/// For Rendering to work correctly, first layout the element with <see cref="Element.Layout"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to perform rendering on.</param>
		/// <param name="r">The bounds to fit the element in.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			Rectangle ir = RenderStyle.Deflate(r);
			// A row that starts a row span extends its clip to the tallest spanned height, so the
			// spanning cells are not cut off at the row's bottom.
			if (SpanHeight > -1)
				ir.Height = SpanHeight;
			if (!g.IsVisible(ir))
				return;
			RenderContent(g, r);
			int i = Grid.Columns.Count;
			if (Children.Count < i)
				i = Children.Count;
			for (int j = 0; j < i; j++)
			{
				Element child = Children[j];
				if (child != null && child.Visible && Grid.Columns[j].Visible)
				{
					Rectangle cbounds = child.Bounds;
					cbounds.Offset(r.Location);
					cbounds.Intersect(ir);
					if (g.IsVisible(cbounds))
						child.Render(g, cbounds);
				}
			}
		}

		/// <summary>
		/// Returns the <see cref="Element"/> at the specified point, or null if no element matches.
		/// </summary>
		/// <param name="pt">The point to test.</param>
		/// <returns>The element at the test point, or null.</returns>
		public override Element HitTest(Point pt)
        {
			// account for row span
			bool h = false;
			if (HasSpans)
			{
				foreach (CellSpanInfo info in this._spans)
				{
					if (info.RowSpan > 1)
					{
						h = true;
						break;
					}
				}
			}

            // A row with any row span is tested even when the point is outside it, because its
            // spanning cells reach below its bounds.
            if (Visible && (Bounds.Contains(pt) || h))
            {
                if (HasChildren)
                {
                    pt.Offset(-Bounds.X, -Bounds.Y);
                    // Children are tested from the last one back, so later cells win where they
                    // overlap.
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        Element elt = Children[i];
                        if (elt != null)
                        {
                            Element hit = elt.HitTest(pt);
                            if (hit != null)
                                return hit;
                        }
                    }
					pt.Offset(Bounds.X, Bounds.Y);
                }
            }
            return null;
        }
    }
}
