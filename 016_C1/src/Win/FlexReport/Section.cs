using System.Collections.Generic;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A section of a report (header, detail, footer...): one or more subsections.
	/// </summary>
	public class Section
	{
		internal Section(C1FlexReport report)
		{
			ParentReport = report;
			SubSections = new List<SubSection>();
			Visible = true;
		}

		public string Name { get; set; }

		public bool Visible { get; set; }

		public List<SubSection> SubSections { get; private set; }

		public C1FlexReport ParentReport { get; private set; }
	}
}
