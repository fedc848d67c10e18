using System.Drawing;
using System.Linq;
using System.Text;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A field whose text is made of paragraph items.
	/// </summary>
	public class ParagraphField : Field
	{
		public ParagraphField()
		{
			Content = new ParagraphItemCollection(this);
		}

		public ParagraphItemCollection Content { get; private set; }

		/// <summary>The text shown is the items' texts one after another.</summary>
		protected override void GetRenderContent(ref string value, ref Image img, ref bool disposeImage, bool designTime)
		{
			var sb = new StringBuilder();
			foreach (ParagraphText item in Content.OfType<ParagraphText>())
				sb.Append(item.Text.Value);
			value = sb.ToString();
		}
	}
}
