// Stand-in for GrapeCity.Documents.Excel (see the .csproj): a workbook and its sheets, kept in a ClosedXML workbook
// that reads and writes the .xlsx file.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
	/// <summary>A workbook; a new one holds one empty sheet, "Sheet1".</summary>
	public class Workbook : IWorkbook, IWorksheets
	{
		internal XLWorkbook _book;
		// what is done when the book is saved
		internal readonly List<System.Action> _beforeSave = new List<System.Action>();
		private readonly StyleCollection _styles;

		public Workbook()
		{
			_book = new XLWorkbook();
			_book.AddWorksheet("Sheet1");
			_styles = new StyleCollection(this);
		}

		public IWorksheets Worksheets { get { return this; } }
		public IStyleCollection Styles { get { return _styles; } }

		public void Open(string fileName)
		{
			_book = new XLWorkbook(fileName);
		}

		public void Save(string fileName)
		{
			BeforeSave();
			_book.SaveAs(fileName);
		}

		public void Save(Stream stream)
		{
			BeforeSave();
			_book.SaveAs(stream);
		}

		private void BeforeSave()
		{
			foreach (System.Action action in _beforeSave)
				action();
			_beforeSave.Clear();
		}

		IWorksheet IWorksheets.this[int index]
		{
			get { return new Worksheet(this, _book.Worksheet(index + 1)); }
		}

		IWorksheet IWorksheets.Add()
		{
			int n = _book.Worksheets.Count + 1;
			while (_book.Worksheets.Contains("Sheet" + n))
				n++;
			return new Worksheet(this, _book.AddWorksheet("Sheet" + n));
		}

		IEnumerator<IWorksheet> IEnumerable<IWorksheet>.GetEnumerator()
		{
			return _book.Worksheets.Select(s => (IWorksheet)new Worksheet(this, s)).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<IWorksheet>)this).GetEnumerator();
		}
	}

	/// <summary>A sheet: its view, page setup, outline, pictures and cells.</summary>
	internal class Worksheet : IWorksheet, ISheetView, IOutline, IPageSetup, IShapes
	{
		internal readonly Workbook _book;
		internal readonly IXLWorksheet _sheet;

		internal Worksheet(Workbook book, IXLWorksheet sheet)
		{
			_book = book;
			_sheet = sheet;
		}

		public string Name
		{
			get { return _sheet.Name; }
			set { _sheet.Name = value; }
		}
		public IWorkbook Workbook { get { return _book; } }
		public ISheetView SheetView { get { return this; } }
		public IPageSetup PageSetup { get { return this; } }
		public IOutline Outline { get { return this; } }
		public IShapes Shapes { get { return this; } }

		public double StandardHeightInPixel
		{
			set { _sheet.RowHeight = Range.PixelsToPoints(value); }
		}
		public double StandardWidthInPixel
		{
			set { _sheet.ColumnWidth = Range.PixelsToChars(value); }
		}

		public IRange Rows { get { return new Range(this, Range.Kind.Rows, 0, 0, 0, 0); } }
		public IRange Columns { get { return new Range(this, Range.Kind.Columns, 0, 0, 0, 0); } }
		public IRange Cells { get { return new Range(this, Range.Kind.Cells, 0, 0, 0, 0); } }
		IRange IWorksheet.Range { get { return Cells; } }

		public void FreezePanes(int row, int column)
		{
			_sheet.SheetView.Freeze(row, column);
		}

		public void Delete()
		{
			_sheet.Delete();
		}

		#region view, outline, page setup, pictures

		bool ISheetView.DisplayGridlines
		{
			set { _sheet.ShowGridLines = value; }
		}

		// The file format keeps a gridline colour only as a palette index, which the writer does not expose:
		// the colour is not written.
		Color ISheetView.GridlineColor
		{
			set { }
		}

		SummaryRow IOutline.SummaryRow
		{
			set { _sheet.Outline.SummaryVLocation = value == SummaryRow.Above ? XLOutlineSummaryVLocation.Top : XLOutlineSummaryVLocation.Bottom; }
		}

		PaperSize IPageSetup.PaperSize
		{
			set { _sheet.PageSetup.PaperSize = (XLPaperSize)(int)value; }
		}
		PageOrientation IPageSetup.Orientation
		{
			set { _sheet.PageSetup.PageOrientation = value == PageOrientation.Landscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; }
		}
		double IPageSetup.LeftMargin
		{
			set { _sheet.PageSetup.Margins.Left = value; }
		}
		double IPageSetup.RightMargin
		{
			set { _sheet.PageSetup.Margins.Right = value; }
		}
		double IPageSetup.TopMargin
		{
			set { _sheet.PageSetup.Margins.Top = value; }
		}
		double IPageSetup.BottomMargin
		{
			set { _sheet.PageSetup.Margins.Bottom = value; }
		}

		void IShapes.AddPictureInPixel(Stream stream, ImageType type, double left, double top, double width, double height)
		{
			XLPictureFormat format = type == ImageType.BMP ? XLPictureFormat.Bmp : type == ImageType.JPG ? XLPictureFormat.Jpeg
				: type == ImageType.GIF ? XLPictureFormat.Gif : type == ImageType.EMF ? XLPictureFormat.Emf : XLPictureFormat.Png;
			_sheet.AddPicture(stream, format).MoveTo((int)left, (int)top).WithSize((int)width, (int)height);
		}

		#endregion
	}
}
