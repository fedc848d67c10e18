using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using C1.Win.Document.Serialization;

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

		#region PropsTable

		private static readonly IC1PropsTable s_PropsTable = new PropsTable();

		internal override IC1PropsTable GetPropsTable()
		{
			return s_PropsTable;
		}

		private class PropsTable : FieldPropsTable<ParagraphField>
		{
			public PropsTable()
			{
				// The items' texts in order; an empty content is not written, and read items are
				// added to the content.
				RegisterProp("Content",
								(w, o) => w.WriteCollection("Content", o.Content.OfType<ParagraphText>().Select(p => p.Text.Value)),
								(r, o) =>
								{
									var list = new List<string>();
									r.ReadCollection(list);
									list.ForEach(s => o.Content.Add(s));
								});
			}
		}

		#endregion
	}
}
