/*
 * Reads a PDF CID font dictionary into memory: the base font name, character collection info, font
 * descriptor, and the horizontal (DW/W) and vertical (DW2/W2) glyph metrics. Parser.TryParse picks
 * the concrete subclass from the Subtype name and then calls Read, which subclasses may override
 * to read extra keys after calling the base. Read fills the W and W2 lists through ReadW and
 * ReadW2, which decode the two compact array forms that PDF uses for metrics. Malformed metric
 * arrays only add a warning to the parser log, so a font with bad widths still loads with whatever
 * entries were decoded.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
	internal abstract class CIDFont : PdfIndirectSerializableObject
	{
		#region CIDFont

		/// <summary>
		/// Default glyph width, used when the dictionary has no DW entry.
		/// </summary>
		internal const float c_DefDW = 1000f;

		internal string m_BaseFont;
		internal CIDSystemInfo CIDSystemInfo;
		internal FontDescriptor m_Descriptor;

		internal abstract string Subtype { get; }

		internal float DW = c_DefDW;
		/// <summary>
		/// Per-CID widths keyed by CID. The field is readonly, but its contents change: Read adds
		/// to it without clearing it first.
		/// </summary>
		internal readonly WidthList W = new WidthList();
		internal DefaultGlyphVerticalMetrics DW2 = c_DefDW2;
		internal readonly Width2List W2 = new Width2List();

		/// <summary>
		/// Decodes a W array that mixes two forms. "c [w1 w2 ...]" gives consecutive CIDs their own
		/// widths, so [10 [500 600]] sets CID 10 to 500 and CID 11 to 600. "cfirst clast w" gives
		/// one width to a whole range, so [20 25 700] sets CIDs 20 through 25 to 700. It returns
		/// false at the first entry it cannot read, and entries stored before that point stay in W.
		/// </summary>
		private bool ReadW(IPdfArrayHolder pa)
		{
			Int32 r = 0;
			while (r < pa.Value.Count)
			{
				if (!pa.TryGetInt(r, out Int32 cb, true))
					return false;
				r++;
				if (!pa.TryGetInt(r, out Int32 ce, false))
				{
					if (!pa.TryGetFloatArray(r, out var w))
						return false;
					var x = 0;
					// CIDs above 65535 cannot be used as keys, so any array elements past that
					// point are dropped.
					while (x < w.Length && cb <= UInt16.MaxValue)
					{
						W[(UInt16)cb] = w[x];
						x++;
						cb++;
					}
				}
				else
				{
					r++;
					if (!pa.TryGetFloat(r, out var w, true))
						return false;
					// The range is clamped to 0..65535 at both ends before it is filled.
					var last = Math.Min(ce, (Int32)UInt16.MaxValue);
					for (var i = Math.Max(cb, 0); i <= last; i++)
					{
						W[(UInt16)i] = w;
					}
				}
				r++;
			}
			return true;
		}

		/// <summary>
		/// Works like ReadW, except that each entry is a triple of W1, Vx and Vy. For example, [5
		/// [-1000 500 880]] stores W1=-1000, Vx=500, Vy=880 for CID 5. An inline array whose length
		/// is not a multiple of 3 rejects the whole remaining W2 array.
		/// </summary>
		private bool ReadW2(IPdfArrayHolder pah)
		{
			Int32 r = 0;
			while (r < pah.Value.Count)
			{
				if (!pah.TryGetInt(r, out Int32 cb, true))
					return false;
				r++;
				if (!pah.TryGetInt(r, out Int32 ce, false))
				{
					if (!pah.TryGetFloatArray(r, out var w) || w.Length % 3 != 0)
						return false;
					var x = 0;
					while (x < w.Length && cb <= UInt16.MaxValue)
					{
						W2[(UInt16)cb] = new GlyphVerticalMetrics(w[x], w[x + 1], w[x + 2]);
						x += 3;
						cb++;
					}
				}
				else
				{
					r++;
					GlyphVerticalMetrics w = default(GlyphVerticalMetrics);
					if (!pah.TryGetFloat(r, out w.W1, true))
						return false;
					r++;
					if (!pah.TryGetFloat(r, out w.Vx, true))
						return false;
					r++;
					if (!pah.TryGetFloat(r, out w.Vy, true))
						return false;
					var last = Math.Min(ce, (Int32)UInt16.MaxValue);
					for (var i = Math.Max(cb, 0); i <= last; i++)
					{
						W2[(UInt16)i] = w;
					}
				}
				r++;
			}
			return true;
		}

		internal virtual void Read(PdfDocument doc, IPdfDictHolder pd)
		{
			// Missing optional entries do not stop the read: BaseFont becomes null, CIDSystemInfo
			// stays unset, and DW falls back to 1000.
			m_BaseFont = pd.GetName("BaseFont", null);
			if (pd.TryGetDict("CIDSystemInfo", out var pdh))
			{
				CIDSystemInfo = CIDSystemInfo.Parse(pdh);
			}
			m_Descriptor = pd.GetObject<FontDescriptor, FontDescriptor, IPdfDictHolder>(doc, "FontDescriptor", FontDescriptor.Parser.Instance);
			DW = pd.GetFloat("DW", c_DefDW);
			if (pd.TryGetArray("W", out var pah))
			{
				if (!ReadW(pah))
				{
					PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, "Invalid [W] entry of CID font."));
				}
			}
			// DW2 is stored as [Vy W1], so pf[1] becomes W1 and pf[0] becomes Vy. A missing array,
			// or one whose length is not exactly 2, falls back to the default.
			if (pd.TryGetFloatArray("DW2", out var pf, false) && pf.Length == 2)
			{
				DW2 = new DefaultGlyphVerticalMetrics(pf[1], pf[0]);
			}
			else
			{
				DW2 = c_DefDW2;
			}
			if (pd.TryGetArray("W2", out pah))
			{
				if (!ReadW2(pah))
				{
					PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, "Invalid [W2] entry of CID font."));
				}
			}
		}

		internal struct DefaultGlyphVerticalMetrics
		{
			public float W1, Vy;
			public DefaultGlyphVerticalMetrics(float w1, float vy)
			{
				this.W1 = w1;
				this.Vy = vy;
			}
		}

		/// <summary>
		/// Default vertical metrics: W1 = -1000, Vy = 880.
		/// </summary>
		internal static readonly DefaultGlyphVerticalMetrics c_DefDW2 = new DefaultGlyphVerticalMetrics(-1000, 880);

		internal struct GlyphVerticalMetrics
		{
			public float W1, Vx, Vy;
			public GlyphVerticalMetrics(float w1, float vx, float vy)
			{
				this.W1 = w1;
				this.Vx = vx;
				this.Vy = vy;
			}
		}

		/// <summary>
		/// Glyph metrics kept sorted by CID. AssignFrom replaces the whole contents with the
		/// source's entries.
		/// </summary>
		internal abstract class GlyphMetricList<T> : SortedList<UInt32, T>
		{
			public void AssignFrom(GlyphMetricList<T> source)
			{
				this.Clear();
				this.AddRange<UInt32, T>(source);
			}
		}

		internal class WidthList : GlyphMetricList<float>
		{
		}

		internal class Width2List : GlyphMetricList<GlyphVerticalMetrics>
		{
		}

		internal class Parser : PdfObjParser<CIDFont, IPdfDictHolder>
		{
			/// <summary>
			/// Returns false for a missing or unrecognised Subtype. Otherwise it creates the
			/// matching subclass and fills it through the virtual Read.
			/// </summary>
			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out CIDFont obj)
			{
				obj = null;
				if (!value.TryGetName("Subtype", out var subtype, true))
					return false;
				switch (subtype)
				{
					case "CIDFontType0":
						obj = new CIDFontType0();
						break;
					case "CIDFontType2":
						obj = new CIDFontType2();
						break;
					default:
						return false;
				}
				obj.Read(parser.Doc, value);
				return true;
			}

			public static readonly Parser Instance = new Parser();
		}

		internal EmbeddedFontProgramBase EmbeddedFontProgram => m_Descriptor?.EmbeddedFontProgram;

		public string BaseFont => m_BaseFont;

		public FontDescriptor Descriptor => m_Descriptor;

		/// <summary>
		/// True only when there is a descriptor and that descriptor has an embedded font program.
		/// </summary>
		public bool IsEmbedded => m_Descriptor != null ? m_Descriptor?.EmbeddedFontProgram != null : false;

		public GrapeCity.Documents.Text.Font GetNativeFont()
		{
			// Returns null when there is no descriptor or no embedded program.
			return m_Descriptor?.EmbeddedFontProgram?.GetNativeFont();
		}

		public virtual FontDescriptor GetFontDescriptor()
		{
			return this.m_Descriptor;
		}

		#endregion
	}
}
