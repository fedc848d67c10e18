/*
 * A CID font of Subtype CIDFontType2, which also reads a CIDToGIDMap after the common CID font
 * entries. That map is either the shared identity instance or an explicit table decoded from a
 * stream. Its parser accepts only the name "Identity" or a stream of big-endian 16-bit glyph IDs
 * and rejects anything else.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text
{
	internal class CIDFontType2 : CIDFont
	{
		#region CIDFontType2

		internal CIDFontType2()
		{ }

		internal PdfCIDToGIDMapBase CIDToGIDMap;

		internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			base.Read(doc, pdh);
			// Runs after base.Read, so all the common font data is already in place.
			CIDToGIDMap = pdh.GetObject<PdfCIDToGIDMapBase, PdfCIDToGIDMapBase, object>(doc, "CIDToGIDMap", PdfCIDToGIDMapBase.Parser.Instance);
		}

		internal override string Subtype
		{
			get { return "CIDFontType2"; }
		}

		internal abstract class PdfCIDToGIDMapBase : PdfIndirectSerializableObject
		{
			protected PdfCIDToGIDMapBase()
			{
			}

			internal class Parser : PdfObjParser<PdfCIDToGIDMapBase, object>
			{
				protected override bool TryParse(PdfParser parser, object value, out PdfCIDToGIDMapBase obj)
				{
					obj = null;
					// Of all strings, only "Identity" is accepted, and it maps to the single
					// shared PdfIdentityMap instance.
					if (value is string s)
					{
						if (s != "Identity")
							return false;
						obj = PdfIdentityMap.Instance;
						return true;
					}
					else if (value is PdfStreamObject str)
					{
						byte[] bytes;
						using (var ms = str.GetStream())
						{
							bytes = ms.ToArray();
						}
						// Each glyph ID takes two bytes, so an empty or odd-length stream is
						// rejected.
						if (bytes.Length == 0 || bytes.Length % 2 != 0)
							return false;
						var m = new PdfCIDToGIDMap();
						m.Mapping = new UInt16[bytes.Length / 2];
						for (var i = 0; i < bytes.Length; i += 2)
							m.Mapping[i / 2] = (UInt16)((((UInt16)bytes[i]) << 8) | bytes[i + 1]);
						obj = m;
						return true;
					}
					return false;
				}

				public static readonly Parser Instance = new Parser();
			}
		}

		internal class PdfIdentityMap : PdfCIDToGIDMapBase
		{
			PdfIdentityMap()
			{
			}

			public static PdfIdentityMap Instance = new PdfIdentityMap();
		}

		internal class PdfCIDToGIDMap : PdfCIDToGIDMapBase
		{
			public UInt16[] Mapping;
		}
		#endregion
	}
}
