/*
 * Wraps an embedded font file stream and turns it into either a CFF table or a native Font. Its
 * parser reads the program kind from the stream's Subtype and defaults to TrueType. Unknown
 * subtypes are logged as warnings but still parse successfully, and the optional Length1 to
 * Length3 values are recorded as well.
 */
using System.IO;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
	internal abstract class EmbeddedFontProgramBase : PdfIndirectSerializableObject
	{
		protected IPdfStreamProvider m_Data;

		public abstract EmbeddedFontProgramType Type { get; }

		public EmbeddedFontProgramBase(IPdfStreamProvider data)
		{
			m_Data = data;
		}

		/// <summary>
		/// Opens a new stream from the provider on every call, or returns null when there is no
		/// provider.
		/// </summary>
		public virtual Stream GetData()
		{
			return m_Data?.GetStream();
		}

		/// <summary>
		/// Reads the whole stream into a byte array and builds the CFF table from a pointer that is
		/// pinned only while the constructor runs. It then keeps the array in FontData. Returns
		/// null when there is no data or the stream is empty.
		/// </summary>
		public unsafe CffTable GetCffFontTable()
		{
			if (m_Data == null)
				return null;

			byte[] bytes;
			using (var stm = m_Data.GetStream())
			{
				bytes = new byte[stm.Length];
				if (bytes.Length == 0)
					return null;

				stm.Read(bytes, 0, bytes.Length);
			}

			CffTable table;
			fixed (byte* buf = bytes)
			{
				table = new CffTable(buf);
			}
			table.FontData = bytes;
			return table;
		}

		public virtual GrapeCity.Documents.Text.Font GetNativeFont()
		{
			if (m_Data == null)
				return null;

			using (var stm = m_Data.GetStream())
			{
				if (stm == null)
					return null;
				// Tag links the resulting font back to this program.
				var fo = GrapeCity.Documents.Text.Font.FromStream(stm, -1, false);
				fo.Tag = this;
				return fo;
			}
		}
	}

	internal class EmbeddedFontProgram : EmbeddedFontProgramBase
	{

		public EmbeddedFontProgramType ProgramType;

		public int? Length1, Length2, Length3;

		public EmbeddedFontProgram(IPdfStreamProvider data) : base(data) { }

		public override EmbeddedFontProgramType Type => ProgramType;

		internal class Parser : PdfObjParser<EmbeddedFontProgram, PdfStreamObject>
		{
			protected override bool TryParse(PdfParser parser, PdfStreamObject value, out EmbeddedFontProgram obj)
			{
				// Parsing always succeeds; the type starts as TrueType and is replaced only by one
				// of the three recognised subtypes.
				obj = new EmbeddedFontProgram(value);
				obj.ProgramType = EmbeddedFontProgramType.TrueType;

				if (value.Value.TryGetName("Subtype", out var subType, true))
				{
					switch (subType)
					{
						case "Type1C":
							obj.ProgramType = EmbeddedFontProgramType.Type1C;
							break;
						case "CIDFontType0C":
							obj.ProgramType = EmbeddedFontProgramType.CIDFontType0C;
							break;
						case "OpenType":
							obj.ProgramType = EmbeddedFontProgramType.OpenType;
							break;
						default:
							PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, $"The embedded font [{value.ObjID}] has invalid Subtype [{subType}]."));
							break;
					}
				}

				// Each length stays null when its key is missing.
				obj.Length1 = value.Value.GetInt("Length1", null);
				obj.Length2 = value.Value.GetInt("Length2", null);
				obj.Length3 = value.Value.GetInt("Length3", null);

				return true;
			}

			public static readonly Parser Instance = new Parser();
		}
	}
}
