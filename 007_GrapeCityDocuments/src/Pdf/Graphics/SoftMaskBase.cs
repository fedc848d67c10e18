/*
 * Base for soft mask values, which can be either a name or a dictionary-backed SoftMask. The
 * parser maps the name "None" to the shared None instance and wraps any other name in a new
 * SoftMaskNamed. A dictionary is read into a SoftMask, and any other value type fails. By default
 * OldObjID reads as Empty and ignores writes, and the interface members forward to these virtuals.
 */
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal abstract class SoftMaskBase : IPdfIndirectSerializableObject
	{
		/// <summary>
		/// Shared instance, so reading "None" in different places yields the same object and
		/// reference comparison works.
		/// </summary>
		public static readonly SoftMaskBase None = new SoftMaskNamed("None");

		internal virtual PdfObjID OldObjID
		{
			get { return PdfObjID.Empty; }
			set { }
		}

		internal virtual void Loaded(PdfDocument doc)
		{
		}

		#region IPdfIndirectSerializableObject

		PdfObjID IPdfIndirectSerializableObject.OldObjID
		{
			get => OldObjID;
			set => OldObjID = value;
		}
		void IPdfIndirectSerializableObject.Loaded(PdfDocument doc) => Loaded(doc);

		#endregion

		internal class Parser : PdfObjParser<SoftMaskBase, object>
		{
			protected override bool TryParse(PdfParser parser, object value, out SoftMaskBase obj)
			{
				obj = null;
				switch (value)
				{
					case string name:
						if (name == "None")
							obj = None;
						else
							obj = new SoftMaskNamed(name);
						return true;
					case IPdfDictHolder pdh:
						obj = new SoftMask();
						// The parse succeeds only if SoftMask.Read finds both S and G.
						return ((SoftMask)obj).Read(parser.Doc, pdh);
				}
				obj = null;
				return false;
			}

			public static readonly Parser Instance = new Parser();
		}
	}
}
