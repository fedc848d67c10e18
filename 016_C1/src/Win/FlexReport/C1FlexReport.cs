using System.Collections.Generic;
using System.ComponentModel;
using C1.Win.FlexReport.ScriptEngine;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A report: its sections, each with subsections holding the fields.
	/// </summary>
	public class C1FlexReport : Component
	{
		private ReportScriptContextBase _scriptContext;

		public C1FlexReport()
		{
			Sections = new List<Section>();
			Width = 9360;
		}

		/// <summary>
		/// Gets or sets the folder or URL that relative resource names (images, files) are resolved
		/// against when no base path is given.
		/// </summary>
		public static string DefaultBasePath { get; set; }

		public List<Section> Sections { get; private set; }

		/// <summary>Gets or sets the width of the report's content in twips (6.5 inches by default).</summary>
		public double Width { get; set; }

		/// <summary>Gets the script context of the report.</summary>
		[Browsable(false)]
		public ReportScriptContextBase ScriptContext
		{
			get { return _scriptContext ?? (_scriptContext = new ReportScriptContextBase(this)); }
		}

		/// <summary>Adds a section with one subsection.</summary>
		public Section AddSection(string name, double height)
		{
			var section = new Section(this) { Name = name };
			section.SubSections.Add(new SubSection(section) { Height = height });
			Sections.Add(section);
			return section;
		}

		/// <summary>Gets every field of the report.</summary>
		public IEnumerable<FieldBase> GetAllFields()
		{
			foreach (Section s in Sections)
				foreach (SubSection ss in s.SubSections)
					foreach (FieldBase f in ss.Fields)
						yield return f;
		}
	}
}
