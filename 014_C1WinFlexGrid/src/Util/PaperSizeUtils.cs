using System.Drawing.Printing;
using PaperSize = GrapeCity.Documents.Excel.PaperSize;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Paper size helpers of the grid's Excel export.
	/// </summary>
	internal static class PaperSizeUtils
	{
		/// <summary>
		/// Gets the workbook paper size of a printer paper kind: both use the printer driver's paper codes;
		/// a custom size prints on Letter.
		/// </summary>
		internal static PaperSize PaperKindDotNetToXL(PaperKind kind)
		{
			return kind == PaperKind.Custom ? PaperSize.Letter : (PaperSize)(int)kind;
		}
	}
}
