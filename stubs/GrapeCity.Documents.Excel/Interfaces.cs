// Stand-in for GrapeCity.Documents.Excel (see the .csproj): the interfaces and enums the grid's exporter calls.
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace GrapeCity.Documents.Excel
{
	public interface IWorkbook
	{
		IWorksheets Worksheets { get; }
		IStyleCollection Styles { get; }
		void Open(string fileName);
		void Save(string fileName);
		void Save(Stream stream);
	}

	public interface IWorksheets : IEnumerable<IWorksheet>
	{
		IWorksheet this[int index] { get; }
		IWorksheet Add();
	}

	public interface IWorksheet
	{
		string Name { get; set; }
		IWorkbook Workbook { get; }
		ISheetView SheetView { get; }
		IPageSetup PageSetup { get; }
		IOutline Outline { get; }
		Drawing.IShapes Shapes { get; }
		double StandardHeightInPixel { set; }
		double StandardWidthInPixel { set; }
		IRange Rows { get; }
		IRange Columns { get; }
		IRange Cells { get; }
		IRange Range { get; }
		void FreezePanes(int row, int column);
		void Delete();
	}

	public interface ISheetView
	{
		bool DisplayGridlines { set; }
		Color GridlineColor { set; }
	}

	public interface IOutline
	{
		SummaryRow SummaryRow { set; }
	}

	public interface IPageSetup
	{
		PaperSize PaperSize { set; }
		PageOrientation Orientation { set; }
		double LeftMargin { set; }
		double RightMargin { set; }
		double TopMargin { set; }
		double BottomMargin { set; }
	}

	public interface IRange
	{
		IRange this[int index] { get; }
		IRange this[int row, int column] { get; }
		IRange this[string address] { get; }
		IRange this[int row, int column, int rowCount, int columnCount] { get; }
		double RowHeightInPixel { get; set; }
		double ColumnWidthInPixel { get; set; }
		bool Hidden { set; }
		bool ShowDetail { set; }
		object Value { set; }
		IStyle Style { set; }
		int IndentLevel { set; }
		void Group();
		void Merge(bool across);
	}

	public interface IStyleCollection
	{
		IStyle this[string name] { get; }
		IStyle Add(string name);
		bool Contains(string name);
	}

	public interface IStyle
	{
		IFont Font { get; }
		IInterior Interior { get; }
		bool WrapText { set; }
		int Orientation { set; }
		HorizontalAlignment HorizontalAlignment { set; }
		VerticalAlignment VerticalAlignment { set; }
		string NumberFormat { set; }
	}

	public interface IFont
	{
		string Name { set; }
		double Size { set; }
		bool Bold { set; }
		bool Italic { set; }
		bool Strikethrough { set; }
		UnderlineType Underline { set; }
		Color Color { set; }
	}

	public interface IInterior
	{
		Color Color { set; }
	}

	public enum SummaryRow { Above, Below }

	public enum PageOrientation { Portrait, Landscape }

	public enum HorizontalAlignment { General, Left, Center, Right }

	public enum VerticalAlignment { Top, Center, Bottom }

	public enum UnderlineType { None, Single }

	/// <summary>Paper sizes by the printer driver's paper codes (the same numbers <see cref="System.Drawing.Printing.PaperKind"/> uses).</summary>
	public enum PaperSize { Letter = 1, Legal = 5, Executive = 7, A3 = 8, A4 = 9, A5 = 11, B4 = 12, B5 = 13 }
}

namespace GrapeCity.Documents.Excel.Drawing
{
	public interface IShapes
	{
		void AddPictureInPixel(Stream stream, ImageType type, double left, double top, double width, double height);
	}

	public enum ImageType { PNG, BMP, JPG, GIF, EMF }
}
