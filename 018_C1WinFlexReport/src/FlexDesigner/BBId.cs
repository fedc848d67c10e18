namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// Identifies a band (a subsection) or a brick (a field in it) of the designer.
	/// </summary>
	public struct BBId
	{
		public BBId(SubSection subSection, FieldBase field)
		{
			SubSection = subSection;
			Field = field;
		}

		public SubSection SubSection { get; private set; }

		/// <summary>Gets the field of a brick; null for a band.</summary>
		public FieldBase Field { get; private set; }

		public bool IsBrick
		{
			get { return Field != null; }
		}

		/// <summary>
		/// Finds the indices of the band and brick in the designer; the brick index is -1 for a band.
		/// </summary>
		public bool FindBandBrick(C1FlexReportDesigner designer, out int bandIdx, out int brickIdx)
		{
			brickIdx = -1;
			for (bandIdx = 0; bandIdx < designer.Bands.Count; bandIdx++)
			{
				Band band = designer.Bands[bandIdx];
				if (band.SubSection.SubSection != SubSection)
					continue;
				if (Field == null)
					return true;
				FieldBase field = Field;
				brickIdx = band.Bricks.FindIndex(b => b.Field == field);
				return brickIdx >= 0;
			}
			bandIdx = -1;
			return false;
		}
	}
}
