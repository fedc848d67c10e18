/*
 * Marked-content tag named by its content type, with an MCID integer stored in its properties;
 * setting MCID to null removes the entry.
 */
namespace GrapeCity.Documents.Pdf.MarkedContent
{
	internal class TagMcid : TagPropsBase
	{
		public TagMcid()
		{
		}

		public TagMcid(string contentType, int mcid)
		{
			_contentType = contentType;
			MCID = mcid;
		}

		private string _contentType;

		private protected override string GetTagName() => _contentType;

		public string ContentType { get => _contentType; set => _contentType = value; }

		public int? MCID
		{
			get { return GetInt("MCID", null); }
			set { SetInt("MCID", value); }
		}
	}
}
