namespace GrapeCity.Documents.Pdf.AcroForms
{
	/// <summary>
	/// Field flags (the Ff entry), bit values as in the PDF specification; some bits mean different things for different field types.
	/// </summary>
	[System.Flags]
	internal enum FieldFlags
	{
		None = 0,
		ReadOnly = 1,
		Required = 2,
		NoExport = 4,
		Multiline = 1 << 12,
		Password = 1 << 13,
		NoToggleToOff = 1 << 14,
		Radio = 1 << 15,
		Pushbutton = 1 << 16,
		Combo = 1 << 17,
		Edit = 1 << 18,
		Sort = 1 << 19,
		FileSelect = 1 << 20,
		MultiSelect = 1 << 21,
		DoNotSpellCheck = 1 << 22,
		DoNotScroll = 1 << 23,
		Comb = 1 << 24,
		RadiosInUnison = 1 << 25,
		CommitOnSelChange = 1 << 26,
	}
}
