using System.Drawing;
using System.Globalization;
using System.Linq;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// Helpers of the report designer.
	/// </summary>
	public static class DesignerUtil
	{
		/// <summary>
		/// Gives a field name no field of the report has: <paramref name="name"/> itself when
		/// <paramref name="keepIfUnique"/> and it is free, else the name (less trailing digits) with
		/// the first free number.
		/// </summary>
		public static string MakeUniqueFieldName(C1FlexReport report, string name, bool keepIfUnique)
		{
			var names = report.GetAllFields().Select(f => f.Name).ToList();
			if (string.IsNullOrEmpty(name))
				name = "Field";
			if (keepIfUnique && !names.Contains(name))
				return name;
			string stem = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
			for (int i = 1; ; i++)
			{
				string candidate = stem + i.ToString(CultureInfo.InvariantCulture);
				if (!names.Contains(candidate))
					return candidate;
			}
		}

		/// <summary>Rounds the rectangle to whole units.</summary>
		public static Rectangle ToRectangle(this RectangleF r)
		{
			return Rectangle.Round(r);
		}
	}
}
