using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Prints the grid: the fixed rows and columns repeat on every page, the scrollable rows flow down the
	/// pages (columns across pages when wider than a page), with a header and footer line per page.
	/// </summary>
	public class GridPrinter : IDisposable
	{
		private C1FlexGridBase _grid;
		private PrintDocument _doc;
		private PrintGridFlags _flags;
		private int _row, _col, _page;

		internal GridPrinter(C1FlexGridBase grid)
		{
			_grid = grid;
			HeaderFont = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
			FooterFont = new Font(FontFamily.GenericSansSerif, 8);
		}

		/// <summary>Gets the document the grid prints through (its printer and page settings).</summary>
		[Browsable(false)]
		public PrintDocument PrintDocument
		{
			get
			{
				if (_doc == null)
				{
					_doc = new PrintDocument();
					_doc.BeginPrint += OnBeginPrint;
					_doc.PrintPage += OnPrintPage;
				}
				return _doc;
			}
		}

		/// <summary>Gets or sets the page header; tabs separate left, centre and right parts, {0} is the page number.</summary>
		public string Header { get; set; }

		/// <summary>Gets or sets the page footer; tabs separate left, centre and right parts, {0} is the page number.</summary>
		public string Footer { get; set; }

		/// <summary>Gets or sets the font of the header.</summary>
		public Font HeaderFont { get; set; }

		/// <summary>Gets or sets the font of the footer.</summary>
		public Font FooterFont { get; set; }

		/// <summary>
		/// Prints the grid, through the print or preview dialog when the flags ask for one.
		/// </summary>
		/// <returns>False when the user cancelled a dialog.</returns>
		internal bool Print(string docName, PrintGridFlags flags)
		{
			_flags = flags;
			PrintDocument doc = PrintDocument;
			doc.DocumentName = docName;
			if ((flags & PrintGridFlags.ShowPageSetupDialog) != 0)
				using (var dlg = new PageSetupDialog { Document = doc })
					if (dlg.ShowDialog(_grid) != DialogResult.OK)
						return false;
			if ((flags & PrintGridFlags.ShowPrintDialog) != 0)
				using (var dlg = new PrintDialog { Document = doc, UseEXDialog = true })
					if (dlg.ShowDialog(_grid) != DialogResult.OK)
						return false;
			if ((flags & PrintGridFlags.ShowPreviewDialog) != 0)
			{
				using (var dlg = new PrintPreviewDialog { Document = doc })
					dlg.ShowDialog(_grid);
				return true;
			}
			doc.Print();
			return true;
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			_row = _grid.Rows.Fixed;
			_col = _grid.Cols.Fixed;
			_page = 0;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			_page++;
			Graphics g = e.Graphics;
			Rectangle bounds = e.MarginBounds;
			int top = bounds.Top;
			if (!string.IsNullOrEmpty(Header))
				top += DrawLine(g, Header, HeaderFont, bounds.Left, bounds.Top, bounds.Width) + 4;
			int footerHeight = string.IsNullOrEmpty(Footer) ? 0 : FooterFont.Height + 4;
			var area = new Rectangle(bounds.Left, top, bounds.Width, bounds.Bottom - footerHeight - top);

			RowCollection rows = _grid.Rows;
			ColumnCollection cols = _grid.Cols;
			int fixedHeight = 0, fixedWidth = 0;
			for (int r = 0; r < rows.Fixed; r++) fixedHeight += rows[r].HeightDisplay;
			for (int c = 0; c < cols.Fixed; c++) fixedWidth += cols[c].WidthDisplay;

			// the columns and rows that fit on this page
			int lastCol = _col, width = fixedWidth;
			while (lastCol < cols.Count && (lastCol == _col || width + cols[lastCol].WidthDisplay <= area.Width || (_flags & PrintGridFlags.FitToPageWidth) != 0))
				width += cols[lastCol++].WidthDisplay;
			int lastRow = _row, height = fixedHeight;
			while (lastRow < rows.Count && (lastRow == _row || height + rows[lastRow].HeightDisplay <= area.Height))
				height += rows[lastRow++].HeightDisplay;

			var state = g.Save();
			if ((_flags & PrintGridFlags.FitToPageWidth) != 0 && width > area.Width)
			{
				float scale = (float)area.Width / width;
				g.TranslateTransform(area.Left, area.Top);
				g.ScaleTransform(scale, scale);
				g.TranslateTransform(-area.Left, -area.Top);
			}
			int y = area.Top;
			for (int r = 0; r < lastRow; r++)
			{
				if (r >= rows.Fixed && r < _row || rows[r].HeightDisplay == 0)
					continue;
				int x = area.Left;
				for (int c = 0; c < lastCol; c++)
				{
					if (c >= cols.Fixed && c < _col || cols[c].WidthDisplay == 0)
						continue;
					DrawCell(g, r, c, new Rectangle(x, y, cols[c].WidthDisplay, rows[r].HeightDisplay));
					x += cols[c].WidthDisplay;
				}
				y += rows[r].HeightDisplay;
			}
			g.Restore(state);

			if (footerHeight > 0)
				DrawLine(g, Footer, FooterFont, bounds.Left, bounds.Bottom - FooterFont.Height, bounds.Width);

			// next page: more columns of these rows, or the next rows from the first column
			if (lastCol < cols.Count)
			{
				_col = lastCol;
				e.HasMorePages = true;
			}
			else if (lastRow < rows.Count)
			{
				_col = cols.Fixed;
				_row = lastRow;
				e.HasMorePages = true;
			}
		}

		/// <summary>
		/// Draws one cell at a place of the page.
		/// </summary>
		private void DrawCell(Graphics g, int row, int col, Rectangle rc)
		{
			Rectangle cell = _grid.GridModel.GetCellRect(row, col);
			var state = g.Save();
			g.TranslateTransform(rc.X - cell.X, rc.Y - cell.Y);
			g.SetClip(cell);
			_grid.DrawCellImage(g, row, col, cell);
			g.Restore(state);
		}

		/// <summary>
		/// Draws a header or footer line: tab-separated left, centre and right parts.
		/// </summary>
		private int DrawLine(Graphics g, string text, Font font, int x, int y, int width)
		{
			string[] parts = string.Format(text, _page).Split('\t');
			var rc = new RectangleF(x, y, width, font.Height);
			StringAlignment[] align = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
			for (int i = 0; i < parts.Length && i < 3; i++)
				using (var sf = new StringFormat { Alignment = align[i] })
					g.DrawString(parts[i], font, Brushes.Black, rc, sf);
			return font.Height;
		}

		public void Dispose()
		{
			if (_doc != null)
			{
				_doc.Dispose();
				_doc = null;
			}
		}
	}
}
