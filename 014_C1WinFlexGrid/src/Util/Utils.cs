using GrapeCity.Documents.Excel;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Helpers of the grid's Excel export.
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Creates a new workbook holding one empty sheet.
		/// </summary>
		internal static IWorkbook CreateBook()
		{
			return new Workbook();
		}
	}
}
