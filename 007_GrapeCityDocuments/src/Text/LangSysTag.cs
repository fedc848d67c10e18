namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Language system tags of the OpenType layout tables; Default stands for the DefaultLangSys
	/// record, and a tag with no member here reads as Unknown.
	/// </summary>
	internal enum LangSysTag
	{
		Unknown = 0,
		Default = 1,
	}
}
