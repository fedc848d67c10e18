using System.ComponentModel;

namespace C1.Win.Document
{
	/// <summary>
	///	Determines whether to print/export all or a range (by page numbers) of pages.
	/// </summary>
	public enum OutputRangeType
	{
		/// <summary>
		/// All pages should be printed/exported.
		/// </summary>
		All = 0,

		/// <summary>
		/// Only specified pages should be printed/exported.
		/// </summary>
		PageList,

		/// <summary>
		/// Specified range of pages should be printed/exported.
		/// </summary>
		PageRange,
	}

	/// <summary>
	/// Determines text writing mode.
	/// </summary>
	public enum WritingMode
	{
		/// <summary>
		/// Horizontal, left-to-right.
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// Vertical, right-to-left.
		/// </summary>
		VerticalRightToLeft = 1,

		/// <summary>
		/// Vertical, left-to-right.
		/// </summary>
		VerticalLeftToRight = 2
	}

	/// <summary>
	/// Determines whether the value returned by the corresponding measuring method is supposed to be used for printer-specific or screen-specific text measurements.
	/// </summary>
	public enum MeasurementDevice
	{
		/// <summary>
		/// The value is supposed to be used for printer-specific text measurements.
		/// </summary>
		Printer = 0,

		/// <summary>
		/// The value is supposed to be used for screen-specific text measurements.
		/// </summary>
		Screen = 1
	}

	/// <summary>
	/// Currenly only used for changing back color for preview.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum PageLayoutKindEnum
	{
		/// <summary>
		/// Interpret as <see cref="LayoutEnd.Settings"/> setting.
		/// </summary>
		Default,

		/// <summary>
		/// First page in the first section is handled with specific settings.
		/// </summary>
		FirstPage,

		/// <summary>
		/// Last page in the last section is handled with specific settings.
		/// </summary>
		LastPage,

		/// <summary>
		/// Even pages are handled with specific settings.
		/// </summary>
		EvenPages,

		/// <summary>
		/// Odd pages are handled with specific settings.
		/// </summary>
		OddPages
	}

	/// <summary>
	/// Specifies a part of the page corresponding to the specific coordinates within the page.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum PageArea
	{
		/// <summary>
		/// None.
		/// </summary>
		None,

		/// <summary>
		/// Top-left margin.
		/// </summary>
		MarginLeftTop,

		/// <summary>
		/// Top margin.
		/// </summary>
		MarginTop,

		/// <summary>
		/// Top-right margin.
		/// </summary>
		MarginRightTop,

		/// <summary>
		/// Right margin.
		/// </summary>
		MarginRight,

		/// <summary>
		/// Bottom-right margin.
		/// </summary>
		MarginRightBottom,

		/// <summary>
		/// Bottom margin.
		/// </summary>
		MarginBottom,

		/// <summary>
		/// Bottom-left margin.
		/// </summary>
		MarginLeftBottom,

		/// <summary>
		/// Left margin.
		/// </summary>
		MarginLeft,

		/// <summary>
		/// Body with the document contents.
		/// </summary>
		PageBody,
	}

	/// <summary>
	/// Specifies the scaling options when printing or rendering.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// Contents should be scaled to the whole paper.
		/// </summary>
		FitToPaper = 0,

		/// <summary>
		/// Contents should be scaled to the printable area of paper.
		/// </summary>
		FitToPrintableArea = 1,
	}

	#region SearchScope
	/// <summary>
	/// Specifies the search scope.
	/// </summary>
	public enum SearchScope
	{
		/// <summary>
		/// Search in the whole document.
		/// </summary>
		WholeDocument = 0,

		/// <summary>
		/// Find only the first occurrence.
		/// </summary>
		FirstOccurrence = 1,

		/// <summary>
		/// Search in the current page selected in the viewer.
		/// </summary>
		SinglePage = 2,
	}
	#endregion

	/// <summary>
	/// Specifies how an area is split across pages.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum SplitBehaviorEnum
	{
		/// <summary>
		/// Don't split area on pages.
		/// </summary>
		Never,

		/// <summary>
		/// Split area on pages if it doesn't fit in the current page.
		/// </summary>
		SplitIfNeeded,

		/// <summary>
		/// Don't split area on pages even if it doesn't fit in the current page.
		/// </summary>
		KeepTogether
	}

	/// <summary>
	/// Defines the text fit behavior when it doesn't fit in given area. It works inside any area (table cell, field, text box, etc.).
	/// This is an interactive way to fit text: text editor should set this property.
	/// </summary>
	public enum TextFitMode
	{
		/// <summary>
		/// No fitting is done: text overflows the right border or wraps and overflows the bottom border.
		/// </summary>
		None = 0,

		/// <summary>
		/// Font size decreases to make text fit=ted in initial area.
		/// This takes effect only in vertical clip direction
		/// and on single-line text (that is OverflowBehavior.Scroll and <see cref="OnPageOneLine"/> is set to true).
		/// </summary>
		AutoFontSize = 1,

		/// <summary>
		/// Character spacing decreases to make text fitted in initial area.
		/// This takes effect only on single-line text
		/// (that is OverflowBehavior.Scroll and <see cref="OnPageOneLine"/> is set to true).
		/// </summary>
		AutoCharSpacing = 2
	}

	/// <summary>
	/// Determines whether characters should be on normal position, or subscript, or superscript.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum TextPositionEnum
	{
		/// <summary>
		/// Characters are on normal position towards baseline.
		/// </summary>
		Normal,

		/// <summary>
		/// Characters are moved below baseline by offset equal to their <see cref="TextStyle.Ascent"/>
		/// multiplied <see cref="TextStyle.Scale"/> (the style allows increasing or decreasing their font size
		/// to make characters subscript or superscript.
		/// </summary>
		Subscript,

		/// <summary>
		/// Characters are moved above baseline by offset equal to their <see cref="TextStyle.Ascent"/>
		/// multiplied by <see cref="TextStyle.Scale"/> (the style allows increasing or decreasing
		/// their font size to make characters subscript or superscript.
		/// </summary>
		Superscript
	}

	/// <summary>
	/// Determines allowed word wrap behavior insides of a table cell.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum WordWrapMode
	{
		/// <summary>
		/// Normal word wrap behavior: text can be broken at any whitespace character.
		/// </summary>
		Normal,

		/// <summary>
		/// Break word wrap behavior: text can be wrapped at any character and there can be no reserve space on the right side of box.
		/// </summary>
		BreakWord
	}

	/// <summary>
	/// Horizontal alignment of an image.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ImageAlignHorzEnum
	{
		/// <summary>
		/// Center is 1 here but 2 in FlexChart.HorizontalAlignment, where Right is 1, so convert
		/// between them by name and never by a plain cast.
		/// </summary>
		Left = 0,
		Center = 1,
		Right = 2,
	}

	/// <summary>
	/// Vertical alignment of an image.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ImageAlignVertEnum
	{
		/// <summary>
		/// Same near, middle, far order as ImageAlignHorzEnum, numbered 0, 1 and 2.
		/// </summary>
		Top = 0,
		Center = 1,
		Bottom = 2,
	}

	/// <summary>
	/// Specifies breaks inserted before and/or after an object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum LayoutBreak
	{
		/// <summary>
		/// Before and After are separate bits, and BeforeAndAfter is their sum, 3.
		/// </summary>
		None = 0,
		Before = 1,
		After = 2,
		BeforeAndAfter = 3,
		/// <summary>
		/// Page breaks add 256 to the plain value. 257 is 256 + Before and 259 is 256 +
		/// BeforeAndAfter, so value &amp; 3 still gives the side and value &amp; 256 tells a page
		/// break from a plain one.
		/// </summary>
		PageBefore = 257,
		PageAfter = 258,
		PageBeforeAndAfter = 259,
	}

	/// <summary>
	/// Specifies the slant of a line.
	/// </summary>
	public enum LineSlantEnum
	{
		/// <summary>
		/// NoLine is 0, so default(LineSlantEnum) is NoLine. NoSlant is a separate value.
		/// </summary>
		NoLine = 0,
		NoSlant = 1,
		Down = 2,
		Up = 3,
	}

	/// <summary>
	/// Specifies the severity of a log entry.
	/// </summary>
	public enum LogEntrySeverity
	{
		/// <summary>
		/// Values rise in the listed order, so a numeric comparison ranks Cancelled above Critical.
		/// A test such as &gt;= Error also matches Cancelled.
		/// </summary>
		Info = 0,
		Warning = 1,
		Error = 2,
		Critical = 3,
		Cancelled = 4,
	}

	/// <summary>
	/// Specifies the type of a parameter value.
	/// </summary>
	public enum ParameterType
	{
		/// <summary>
		/// Boolean is 0, so default(ParameterType) is Boolean. Time and Date are separate values
		/// from DateTime.
		/// </summary>
		Boolean = 0,
		DateTime = 1,
		Time = 2,
		Date = 3,
		Integer = 4,
		Float = 5,
		String = 6,
	}

	/// <summary>
	/// Specifies the type of a shape.
	/// </summary>
	public enum ShapeType
	{
		/// <summary>
		/// None is 0, so default(ShapeType) is None.
		/// </summary>
		None = 0,
		Line = 1,
		IsoscelesTriangle = 2,
		RightTriangle = 3,
		Rectangle = 4,
		Ellipse = 5,
		Arc = 6,
		Pie = 7,
	}

	/// <summary>
	/// Specifies the unit of measurement.
	/// </summary>
	public enum UnitTypeEnum
	{
		/// <summary>
		/// The numbers match GrapeCity.Documents.Common.UnitTypeEnum one for one, so a cast between
		/// the two keeps the unit. Cm and Dip come after Display, so the values are not ordered by
		/// unit size.
		/// </summary>
		Document = 0,
		Inch = 1,
		Mm = 2,
		Pica = 3,
		Point = 4,
		Twip = 5,
		InHs = 6,
		Display = 7,
		Cm = 8,
		Dip = 9,
	}
}
