namespace C1.Win.FlexReport
{
	/// <summary>
	/// A horizontal band of a section holding fields; its height is in twips.
	/// </summary>
	public class SubSection
	{
		internal SubSection(Section section)
		{
			ParentSection = section;
			Fields = new FieldCollection(this);
			Visible = true;
		}

		public bool Visible { get; set; }

		public double Height { get; set; }

		public FieldCollection Fields { get; private set; }

		public Section ParentSection { get; private set; }

		public C1FlexReport ParentReport
		{
			get { return ParentSection.ParentReport; }
		}
	}
}
