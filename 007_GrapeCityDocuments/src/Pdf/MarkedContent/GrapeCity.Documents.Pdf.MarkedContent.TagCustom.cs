/*
 * Marked-content tag whose name is simply whatever Name was set to.
 */
namespace GrapeCity.Documents.Pdf.MarkedContent
{
	internal class TagCustom : TagPropsBase
	{
		private string _name;

		override private protected string GetTagName() => _name;

		public string Name { get => _name; set => _name = value; }
	}
}
