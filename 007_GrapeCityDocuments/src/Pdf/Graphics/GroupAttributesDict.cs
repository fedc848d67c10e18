/*
 * Reads a transparency group attributes dictionary. The parser looks at the S entry and builds a
 * GroupTransparency when it equals "Transparency", otherwise a plain GroupAttributesDict. Read
 * copies every dictionary entry whose key is not in GetKnownProps into m_UnknownProps. The
 * subclass overrides GetKnownProps so that the keys it parses itself are not copied again. The
 * base known set is empty, so a plain group keeps all of its entries as unknown.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class GroupAttributesDict : Writer.PdfIndirectSerializableObject
	{
		private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>();

		private protected PdfDict m_UnknownProps;

		private protected virtual HashSet<string> GetKnownProps() => s_KnownProps;

		private protected virtual bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			// Goes through the virtual GetKnownProps, so a subclass's extra keys are excluded even
			// though this base method does the copy.
			pdh.CopyToExcluding(ref m_UnknownProps, GetKnownProps());
			return true;
		}

		internal class Parser : PdfObjParser<GroupAttributesDict, IPdfDictHolder>
		{
			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out GroupAttributesDict obj)
			{
				if (value.GetName("S") == "Transparency")
					obj = new GroupTransparency();
				else
					obj = new GroupAttributesDict();
				return obj.Read(parser.Doc, value);
			}

			public static readonly Parser Instance = new Parser();
		}
	}

	internal class GroupTransparency : GroupAttributesDict
	{
		const bool c_DefIsolated = false;
		const bool c_DefKnockout = false;

		/// <summary>
		/// Starts from the base set and adds the keys this class reads. The new modifier hides the
		/// base field, so the override of GetKnownProps is what makes base.Read see this set.
		/// </summary>
		private protected static readonly new HashSet<string> s_KnownProps = new HashSet<string>(GroupAttributesDict.s_KnownProps) { "Type", "S", "CS", "I", "K" };
		public ColorSpace ColorSpace;
		public bool Isolated;
		public bool Knockout;

		private protected override HashSet<string> GetKnownProps() => s_KnownProps;

		private protected override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			// Runs first so that unknown entries are captured before the typed fields are read.
			if (!base.Read(doc, pdh))
			{
				return false;
			}

			ColorSpace = pdh.Value.GetObject(doc, "CS", ColorSpace.Parser.Instance);
			Isolated = pdh.GetBool("I", c_DefIsolated);
			Knockout = pdh.GetBool("K", c_DefKnockout);

			return true;
		}

	}
}
