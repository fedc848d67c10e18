namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Marks a parsed font table held by <see cref="FontTables"/>.
	/// </summary>
	internal interface IFontTable
	{
	}
}
