using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using C1.Framework;
using Xunit;

namespace C1.Win.Tests
{
	public class ElementTests
	{
		private class TestView : XView
		{
			public void Click(Point pt)
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
			}

			public void Paint(Graphics g)
			{
				OnPaint(new PaintEventArgs(g, ClientRectangle));
			}
		}

		[Fact]
		public void ViewLaysOutItsTreeAndRoutesAClickToTheButtonUnderTheMouse()
		{
			var label = new TextElement("label ");
			var button = new ButtonElement(new Style { Padding = new Thickness(3) }, "button");
			var panel = new StackPanel(true);
			panel.Children.Add(label);
			panel.Children.Add(button);
			int clicks = 0;
			button.Click += delegate { clicks++; };
			using (var form = new Form())
			using (var view = new TestView { Size = new Size(300, 100), Element = panel })
			{
				form.Controls.Add(view);
				form.Show();
				panel.Layout();
				Assert.Equal(label.Width, button.Left);
				Assert.Equal(button.Height, button.RenderStyle.Inflate(new Rectangle(Point.Empty, button.Children[0].Size)).Height);
				view.Click(new Point(button.Left + 5, button.Top + 5));
				view.Click(new Point(label.Left + 2, label.Top + 2));
				Assert.Equal(1, clicks);
			}
		}

		[Fact]
		public void ViewShowsAHostedControlOverItsElement()
		{
			var box = new TextBox();
			var panel = new StackPanel(new Style { Padding = new Thickness(4) }, false);
			panel.Children.Add(new ControlHostElement(box) { Width = 100, Height = 20 });
			using (var form = new Form())
			using (var view = new TestView { Size = new Size(300, 100), Element = panel })
			using (var bmp = new Bitmap(300, 100))
			using (var g = Graphics.FromImage(bmp))
			{
				form.Controls.Add(view);
				form.Show();
				view.Paint(g);
				Assert.True(box.Visible);
				Assert.Equal(new Rectangle(4, 4, 100, 20), box.Bounds);
			}
		}

		/// <summary>
		/// Drives the document as a print controller does, onto page bitmaps: Mono's PrintDocument.Print()
		/// needs an installed (CUPS) printer.
		/// </summary>
		private class BitmapPrintDocument : ElementPrintDocument
		{
			public BitmapPrintDocument(Element body) : base(body)
			{
			}

			public int PrintToBitmaps(Rectangle page, Rectangle margins)
			{
				int pages = 0;
				OnBeginPrint(new PrintEventArgs());
				PrintPageEventArgs e;
				do
				{
					using (var bmp = new Bitmap(page.Width, page.Height))
					using (var g = Graphics.FromImage(bmp))
					{
						e = new PrintPageEventArgs(g, margins, page, null);
						OnPrintPage(e);
						pages++;
					}
				} while (e.HasMorePages);
				OnEndPrint(new PrintEventArgs());
				return pages;
			}
		}

		[Fact]
		public void PrintDocumentPutsEachBlockThatCrossesThePageBottomOnTheNextPage()
		{
			var column = new StackPanel(false);
			for (int i = 0; i < 3; i++)
				column.Children.Add(new TextElement(new Style { Height = 600 }, "block " + i) { Height = 600 });
			// Two 600 px blocks do not fit a 1000 px page: a block that would cross the page bottom starts the next page.
			var doc = new BitmapPrintDocument(column);
			Assert.Equal(3, doc.PrintToBitmaps(new Rectangle(0, 0, 850, 1100), new Rectangle(50, 50, 750, 1000)));
		}

		[Fact]
		public void GridWithColumnsButNoRowsLaysOutToAnEmptyContent()
		{
			var grid = new GridPanel(0, 3);
			using (var bmp = new Bitmap(100, 100))
			using (var g = Graphics.FromImage(bmp))
				grid.Layout(g);
			Assert.Equal(grid.RenderStyle.Inflate(Rectangle.Empty).Size, grid.Size);
		}

		[Fact]
		public void RowWithEmptyCellsRemovesAndClearsThem()
		{
			var grid = new GridPanel(1, 4);
			var text = new TextElement("c");
			grid[0, 3].Element = text;
			var cells = grid.Rows[0].Children;
			cells.RemoveAt(0);
			cells.RemoveRange(0, 1);
			Assert.Equal(2, cells.Count);
			cells.Clear();
			Assert.Empty(cells);
			Assert.Null(text.Parent);
		}
	}
}
