using System.Drawing;
using GrapeCity.Documents.Excel;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Font helpers of the grid's Excel export.
	/// </summary>
	internal static class FontUtils
	{
		/// <summary>
		/// Copies the name, size (in points) and style of a .NET font to a workbook font.
		/// </summary>
		internal static void ApplyFontPropertiesDotNetToXL(Font font, IFont xlFont)
		{
			if (font == null)
			{
				return;
			}
			xlFont.Name = font.Name;
			xlFont.Size = font.SizeInPoints;
			xlFont.Bold = font.Bold;
			xlFont.Italic = font.Italic;
			xlFont.Underline = font.Underline ? UnderlineType.Single : UnderlineType.None;
			xlFont.Strikethrough = font.Strikeout;
		}
	}
}
