/*
 * Turns PDF font dictionaries into font objects and uses them to draw text runs and to measure
 * them as text blocks. The Parser picks a concrete Font subclass from the Subtype name and calls
 * Read to load BaseFont and ToUnicode. A lazily created Renderer, stored in m_Renderer and shared
 * by drawing, metrics and block building, decodes codes into cached CharInfo records and draws
 * glyphs from its reusable arrays. BuildTextBlock walks a show-text array into horizontal or
 * vertical TextBlocks whose items give per-character advances and bounds. When the font must be
 * substituted, GetFallbackFont derives family, weight, stretch and italic from the font descriptor
 * and the BaseFont name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    internal abstract class Font : PdfIndirectSerializableObject
	{
		/// <summary>
		/// Raw BaseFont name as read from the dictionary; it may carry a subset prefix ending in
		/// '+', which ParseBaseFont strips.
		/// </summary>
		private string _baseFont;
		private CMapBase _toUnicode;
		/// <summary>
		/// Created on first need by Draw, BuildVTextBlock or GetMapFontMetrics; the ReadChar
		/// overload that yields CharInfo dereferences it, so one of those must run first.
		/// </summary>
		private protected Font.Renderer m_Renderer;
		/// <summary>
		/// Fallback metrics applied by GetMapFontMetrics when the renderer reports zero values.
		/// </summary>
		internal const float c_DefAvgWidth = 0.5f;
		internal const float c_DefAscent = 0.8f;
		internal const float c_DefDescent = 0.2f;

		/// <summary>
		/// One style hint: a substring searched for in the style part of a font name, plus the
		/// attributes it implies; a null attribute means the hint says nothing about it.
		/// </summary>
		private sealed class FontStyleAbbreviation
		{
			public FontStyleAbbreviation(string name, FontWeight? weight, FontStretch? stretch, bool? italic)
			{
				this.Name = name;
				this.Weight = weight;
				this.Stretch = stretch;
				this.Italic = italic;
			}

			public string Name;
			public FontWeight? Weight;
			public FontStretch? Stretch;
			public bool? Italic;
		}

		/// <summary>
		/// Matched with case-sensitive string.Contains against the text after the family name; no
		/// entry sets Stretch, so stretch is never inferred from a name.
		/// </summary>
		private static readonly List<FontStyleAbbreviation> s_RenderStyleAbbreviations = new List<FontStyleAbbreviation>
			{
				new FontStyleAbbreviation("Bold", FontWeight.Bold, null, null),
				new FontStyleAbbreviation("Gras", FontWeight.Bold, null, null),
				new FontStyleAbbreviation("-Bd", FontWeight.Bold, null, null),
				new FontStyleAbbreviation("It" , null            , null, true),
				new FontStyleAbbreviation("Ob" , null            , null, true),
			};
		/// <summary>
		/// Last-resort candidate list passed to DefaultSystemFontProvider when the document's
		/// system font provider finds no match.
		/// </summary>
		private static readonly List<GrapeCity.Documents.Text.Font> s_RenderHelveticaFonts = new List<GrapeCity.Documents.Text.Font>()
		{
			StandardFonts.Helvetica,
			StandardFonts.HelveticaBold,
			StandardFonts.HelveticaBoldItalic,
			StandardFonts.HelveticaItalic,
		};

		/// <summary>
		/// Fills only the attributes that are still unset, so values already taken from a font
		/// descriptor win over the name. Example: "ABCDEF+Arial-BoldItalic" loses its prefix, the
		/// letter/digit scan stops at '-' giving family "Arial", and the suffix "-BoldItalic"
		/// contains "Bold" and "It", setting Bold weight and italic.
		/// </summary>
		private static void ParseBaseFont(string baseFont, ref string fontFamily, ref FontWeight? fontWeight, ref FontStretch? fontStretch, ref bool? fontItalic)
		{
			if (string.IsNullOrEmpty(baseFont)) return;
			if (!string.IsNullOrEmpty(fontFamily) && fontWeight.HasValue && fontStretch.HasValue && fontItalic.HasValue)
				//ничего генерировать не нужно
				return;

			//убрать префикс вида: GrapeCityDocuments+HelveticaNeue-BoldItalic
			int pi = baseFont.IndexOf('+');
			// A '+' prefix is removed first; only when there is none is a leading '/' dropped.
			if (pi >= 0)
			{
				baseFont = baseFont.Substring(pi + 1);
			}
			else if (baseFont.StartsWith("/"))
			{
				baseFont = baseFont.Substring(1);
			}

			int i;
			// Finds the end of the leading run of letters and digits, which is taken as the family
			// name.
			for (i = 0; i < baseFont.Length && char.IsLetterOrDigit(baseFont[i]); i++)
			{
			}
			if (i < baseFont.Length)
			{
				// If the name starts with a separator, i is 0 and the family becomes an empty
				// string.
				if (string.IsNullOrEmpty(fontFamily))
				{
					fontFamily = baseFont.Substring(0, i);
				}
				string ss = baseFont.Substring(i);
				foreach (var sa in s_RenderStyleAbbreviations)
				{
					if (ss.Contains(sa.Name))
					{
						if (sa.Italic.HasValue && !fontItalic.HasValue)
						{
							fontItalic = sa.Italic;
						}
						if (sa.Stretch.HasValue && !fontStretch.HasValue)
						{
							fontStretch = sa.Stretch;
						}
						if (sa.Weight.HasValue && !fontWeight.HasValue)
						{
							fontWeight = sa.Weight;
						}
					}
				}
			}
			else if (string.IsNullOrEmpty(fontFamily))
			{
				// A name made only of letters and digits is taken whole as the family, with no
				// style hints.
				fontFamily = baseFont;
			}
		}

		/// <summary>
		/// Overrides can extend this to read subtype-specific entries; ToUnicode is parsed as a
		/// CMap through the shared parser instance.
		/// </summary>
		internal virtual void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			_baseFont = pdh.GetName("BaseFont", null);

			_toUnicode = pdh.GetObject<CMapBase, CMapBase, object>(doc, "ToUnicode", CMapBase.Parser.Instance);
		}

        internal abstract bool ReadChar(PdfString str, ref int p, out uint pdfCode, out int pdfCodeLength);

        /// <summary>
        /// Decodes the next code starting at p through the subtype's reader, then maps it to a
        /// CharInfo via the renderer's cache; returns false and a null CharInfo when the string has
        /// no more codes.
        /// </summary>
        internal bool ReadChar(PdfString str, ref int p, out Font.CharInfo ci)
        {
            uint pdfCode;
            int pdfCodeLength;
            if (!this.ReadChar(str, ref p, out pdfCode, out pdfCodeLength))
            {
                ci = null;
                return false;
            }
            ci = this.m_Renderer.GetCharInfo(pdfCode, pdfCodeLength);
            return true;
        }

        /// <summary>
        /// Collects attributes from the descriptor first, then from BaseFont only if something is
        /// still missing, and defaults any gap to Normal weight, Normal stretch and upright. The
        /// text this font shows in the document is passed along so a provider can pick a font
        /// covering those characters.
        /// </summary>
        internal virtual GrapeCity.Documents.Text.Font GetFallbackFont(PdfDocument doc)
		{
			var charMap = doc.GetFontText(this);

			FontDescriptor fd = this.GetFontDescriptor();

			string fontFamily = null;
			FontWeight? fontWeight = null;
			FontStretch? fontStretch = null;
			bool? fontItalic = null;

			if (fd != null)
			{
				fontFamily = fd.FontFamily;
				fontWeight = fd.FontWeight;
				fontStretch = fd.FontStretch;
				// Any nonzero italic angle counts as italic; a missing angle leaves the attribute
				// open for the name parser.
				fontItalic = !fd.ItalicAngle.HasValue ? null : (fd.ItalicAngle.Value != 0);
				ParseBaseFont(fd.FontName, ref fontFamily, ref fontWeight, ref fontStretch, ref fontItalic);
			}

			if (string.IsNullOrEmpty(fontFamily) || !fontWeight.HasValue || !fontStretch.HasValue || !fontItalic.HasValue)
			{
				ParseBaseFont(this.BaseFont, ref fontFamily, ref fontWeight, ref fontStretch, ref fontItalic);
			}

			FontWeight weight = fontWeight.HasValue ? (FontWeight)fontWeight : FontWeight.Normal;
			FontStretch stretch = fontStretch.HasValue ? (FontStretch)fontStretch : FontStretch.Normal;
			bool italic = fontItalic.HasValue ? (bool)fontItalic : false;

			GrapeCity.Documents.Text.Font font = doc.SystemFontProvider.GetSystemFallbackFont(doc, fontFamily, weight, stretch, italic, charMap, fd);

			// Falls back to the fixed list of standard sans-serif fonts when the system provider
			// returns null.
			if (font == null)
			{
				font = DefaultSystemFontProvider.GetFallbackFont(s_RenderHelveticaFonts, fontFamily, weight, stretch, italic, charMap, fd);
			}

			return font;
		}

		internal CMapBase ToUnicode
		{
			get { return _toUnicode; }
			set { _toUnicode = value; }
		}

		internal virtual bool Vertical
		{
			get { return false; }
		}

		internal abstract string Subtype { get; }
		
		public string BaseFont
		{
			get { return _baseFont; }
			set { _baseFont = value; }
		}

		internal abstract EmbeddedFontProgramBase EmbeddedFontProgram { get; }
		public abstract bool IsEmbedded { get; }
		public abstract FontDescriptor GetFontDescriptor();
		public abstract GrapeCity.Documents.Text.Font CreateNativeFont();
		public abstract bool TryGetUnicode(uint pdfCode, out string unicode);

		private protected abstract Font.Renderer CreateRenderer(PdfDocument doc);

		/// <summary>
		/// The renderer is created on first draw and reused by later draws and text-block builds.
		/// </summary>
		internal void Draw(ContentStreamRenderer csr, PdfString str)
		{
			if (m_Renderer == null)
			{
				m_Renderer = this.CreateRenderer(csr.Doc);
			}
			m_Renderer.Draw(csr, str);
		}

		/// <summary>
		/// Per-code decoding result cached by the Renderer: text, advances and glyph data for one
		/// character code.
		/// </summary>
		internal class CharInfo
		{
			public uint PdfCode;
			public int PdfCodeLength;

			public string Text;

			public float Width;
			public bool IsSpace;
			public float W1; //wmode == 1 ? w1[idx] : width
			public float Vx; //wmode == 1 ? v.x : 0
			public float Vy; //wmode == 1 ? v.y : 0
			public uint CID;

			public ushort GlyphIndex;
			public float FontGlyphWidth;
			public float FontGlyphHeight;
		}

		/// <summary>
		/// Picks the Font subclass from the Subtype name; a missing or unknown Subtype yields false
		/// with a null result, and Read runs only for recognised types.
		/// </summary>
		internal class Parser : PdfObjParser<Font, IPdfDictHolder>
		{
			public static readonly Parser Instance = new Parser();
			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out Font obj)
			{
				obj = null;
				string s;
				if (!value.TryGetName("Subtype", out s)) return false;

				switch (s)
				{
					case "Type1":
						obj = new FontType1();
						break;
					case "TrueType":
						obj = new FontTrueType();
						break;
					case "Type0":
						obj = new FontType0();
						break;
					case "Type3":
						obj = new FontType3();
						break;
					case "MMType1":
						obj = new FontMMType1();
						break;
					default:
						return false;
				}

				obj.Read(parser.Doc, value);
				return true;
			}
		}


		internal class RendererFontInfo
		{
			public string PdfFontBaseFont;
		}

		/// <summary>
		/// Per-font drawing helper that caches CharInfo by code and fills its glyph arrays before
		/// each draw call.
		/// </summary>
		internal abstract class Renderer
		{
			private const int c_DefLength = 100;
			public readonly Font PdfFont;

			/// <summary>
			/// Keyed by code only, so the code length stored is the one from the first time that
			/// code was seen.
			/// </summary>
			private Dictionary<uint, Font.CharInfo> _chars = new Dictionary<uint, Font.CharInfo>();

			public Renderer(Font pdfFont)
			{
				this.PdfFont = pdfFont;
			}

			/// <summary>
			/// Codes below 32 have no text; others become the single char with the same numeric
			/// value, e.g. 65 gives "A".
			/// </summary>
			protected static string PdfCodeToString(byte pdfCode)
			{
				return pdfCode < 32 ? null : new string((char)pdfCode, 1);
			}

			/// <summary>
			/// Grows only: if the arrays already hold length entries nothing happens; otherwise all
			/// five are replaced by new, empty arrays, so callers must resize before filling them.
			/// </summary>
			protected void AllocArrays(int length)
			{
				if (this.m_Glyphs.Length >= length) return;

				this.m_Glyphs = new ushort[length];
				this.m_GlyphUtf16 = new string[length];
				this.m_GlyphAdvances = new float[length];
				this.m_GlyphVx = new float[length];
				this.m_GlyphVy = new float[length];
			}

			protected ushort[] m_Glyphs = new ushort[c_DefLength];
			protected string[] m_GlyphUtf16 = new string[c_DefLength];
			protected float[] m_GlyphAdvances = new float[c_DefLength];
			protected float[] m_GlyphVx = new float[c_DefLength];
			protected float[] m_GlyphVy = new float[c_DefLength];

			protected abstract Font.CharInfo CreateCharInfo(uint pdfCode);

			public Font.CharInfo GetCharInfo(uint pdfCode, int nOrdinal)
			{
				Font.CharInfo ci;
				if (this._chars.TryGetValue(pdfCode, out ci)) return ci;

				ci = this.CreateCharInfo(pdfCode);
				ci.PdfCodeLength = nOrdinal;

				this._chars.Add(pdfCode, ci);

				return ci;
			}

			/// <summary>
			/// Reports zeros when the font has no descriptor; Font.GetMapFontMetrics then
			/// substitutes defaults.
			/// </summary>
			public virtual void GetMapFontMetrics(out float ascent, out float descent, out float avgWidth)
			{
				ascent = 0;
				descent = 0;
				avgWidth = 0;

				var fd = this.PdfFont.GetFontDescriptor();
				if (fd != null)
				{
					fd.GetMapFontMetrics(out ascent, out descent, out avgWidth);
				}
			}

			public abstract void Draw(ContentStreamRenderer csr, PdfString str);

			/// <summary>
			/// Fast path draws filled glyphs directly in the nonstroking color; any other rendering
			/// mode, or a color that cannot be resolved, goes through a glyph path handed to the
			/// content stream renderer.
			/// </summary>
			protected void DrawVertGlyphs(ContentStreamRenderer csr, GrapeCity.Documents.Text.Font font, int length)
			{
				var gs = csr.CurrentGraphicsState;
				if (gs.TextRenderingMode == TextRenderingMode.Fill || gs.TextRenderingMode == TextRenderingMode.FillClip)
				{
					Color nstrokeColor;
					if (gs.TryGetNonstrokeColor(out nstrokeColor))
					{
						var totalMatrix = Matrix3x2.Multiply(csr.GetTextRenderingMatrix(), csr.Graphics.GetTransform());
						csr.Graphics.DrawVertGlyphs(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphVx, this.m_GlyphVy, this.m_GlyphUtf16, length, nstrokeColor, totalMatrix);
						return;
					}
				}
				bool shouldDispose;
				var path = csr.Graphics.CreateVertGlyphsPath(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphVx, this.m_GlyphVy, length);
				// The content stream renderer decides whether it kept the path; it is disposed
				// only when shouldDispose says ownership came back.
				csr.DrawGlyphPath(path, out shouldDispose);
				if (shouldDispose)
				{
					path.Dispose();
				}
			}
			/// <summary>
			/// horzScale is applied as an extra x-scale before the text rendering matrix only when
			/// it differs from 1 by more than 5%: 0.9 is applied, 0.97 is drawn unscaled. The path
			/// branch does not use it.
			/// </summary>
			protected void DrawGlyphs(ContentStreamRenderer csr, GrapeCity.Documents.Text.Font font, int length, float horzScale)
			{
				var gs = csr.CurrentGraphicsState;
				if (gs.TextRenderingMode == TextRenderingMode.Fill || gs.TextRenderingMode == TextRenderingMode.FillClip)
				{
					Color nstrokeColor;
					if (gs.TryGetNonstrokeColor(out nstrokeColor))
					{
						Matrix3x2 diff;
						if (Math.Abs(1 - horzScale) > 0.05f) // > 5% compression
						{
							diff = Matrix3x2.Identity;
							diff.M11 = horzScale;
							diff = Matrix3x2.Multiply(Matrix3x2.Multiply(diff, csr.GetTextRenderingMatrix()), csr.Graphics.GetTransform());

						}
						else
						{
							diff = Matrix3x2.Multiply(csr.GetTextRenderingMatrix(), csr.Graphics.GetTransform());
						}
						csr.Graphics.DrawGlyphs(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphUtf16, length, nstrokeColor, diff);
						return;
					}
				}
				bool shouldDispose;
				var path = csr.Graphics.CreateGlyphsPath(font, this.m_Glyphs, this.m_GlyphAdvances, length);
				csr.DrawGlyphPath(path, out shouldDispose);
				if (shouldDispose)
				{
					path.Dispose();
				}
			}

			/// <summary>
			/// Same two-branch logic as the overload above, for a CFF font table instead of a font
			/// object.
			/// </summary>
			protected void DrawVertGlyphs(ContentStreamRenderer csr, CffTable font, int length)
			{
				var gs = csr.CurrentGraphicsState;
				if (gs.TextRenderingMode == TextRenderingMode.Fill || gs.TextRenderingMode == TextRenderingMode.FillClip)
				{
					Color nstrokeColor;
					if (gs.TryGetNonstrokeColor(out nstrokeColor))
					{
						var totalMatrix = Matrix3x2.Multiply(csr.GetTextRenderingMatrix(), csr.Graphics.GetTransform());
						csr.Graphics.DrawVertGlyphs(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphVx, this.m_GlyphVy, this.m_GlyphUtf16, length, nstrokeColor, totalMatrix);
						return;
					}
				}
				bool shouldDispose;
				var path = csr.Graphics.CreateVertGlyphsPath(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphVx, this.m_GlyphVy, length);
				csr.DrawGlyphPath(path, out shouldDispose);
				if (shouldDispose)
				{
					path.Dispose();
				}
			}
			/// <summary>
			/// Horizontal counterpart for CFF tables; unlike the font overload it takes no
			/// horizontal scale.
			/// </summary>
			protected void DrawGlyphs(ContentStreamRenderer csr, CffTable font, int length)
			{
				var gs = csr.CurrentGraphicsState;
				if (gs.TextRenderingMode == TextRenderingMode.Fill || gs.TextRenderingMode == TextRenderingMode.FillClip)
				{
					Color nstrokeColor;
					if (gs.TryGetNonstrokeColor(out nstrokeColor))
					{
						var totalMatrix = Matrix3x2.Multiply(csr.GetTextRenderingMatrix(), csr.Graphics.GetTransform());
						csr.Graphics.DrawGlyphs(font, this.m_Glyphs, this.m_GlyphAdvances, this.m_GlyphUtf16, length, nstrokeColor, totalMatrix);
						return;
					}
				}
				bool shouldDispose;
				var path = csr.Graphics.CreateGlyphsPath(font, this.m_Glyphs, this.m_GlyphAdvances, length);
				csr.DrawGlyphPath(path, out shouldDispose);
				if (shouldDispose)
				{
					path.Dispose();
				}
			}
		}

		/// <summary>
		/// One step along a text block: Dimension is the glyph advance or adjustment, Spacing the
		/// extra character and word spacing, and CharInfo is null for adjustment numbers.
		/// </summary>
		internal class TextBlockItem
		{
			public float Dimension;
			public float Spacing;
			public CharInfo CharInfo;
		}
		/// <summary>
		/// A run of items from one show-text array, laid out along one axis and mapped to page
		/// space by Matrix.
		/// </summary>
		internal abstract class TextBlock : List<TextBlockItem>
        {
			public Matrix3x2 Matrix;
			public Renderer Renderer;

			public abstract GrapeCity.Documents.Common.Quadrilateral GetBounds();
			public abstract TextBlock CreateSame();
			public float GetSize()
			{
				float r = 0;
				for (int i = 0; i < this.Count; i++)
				{
					r += (this[i].Dimension + this[i].Spacing);
				}
				return r;
			}
			/// <summary>
			/// Sums items startIndex through startIndex+count-1; indexes past Count make the list
			/// indexer throw.
			/// </summary>
			public float GetSize(int startIndex, int count)
			{
				float r = 0;
				for (int i = startIndex; i < startIndex + count; i++)
				{
					r += (this[i].Dimension + this[i].Spacing);
				}
				return r;
			}
			/// <summary>
			/// Adjustment items are skipped because they have no CharInfo, and characters without
			/// text appear as "?".
			/// </summary>
			public string GetText()
			{
				var sb = new StringBuilder();
				foreach (var item in this)
                {
					if (item.CharInfo != null)
					{
						if (string.IsNullOrEmpty(item.CharInfo.Text))
						{
							sb.Append("?");
						}
						else
						{
							sb.Append(item.CharInfo.Text);
						}
					}
				}
				return sb.ToString();
			}
			public abstract GrapeCity.Documents.Common.Quadrilateral GetItemBounds(int i);
		}
		internal class HTextBlock : TextBlock
		{
			/// <summary>
			/// Spans from 0 to the total advance along x and from -FontDescent to FontAscent along
			/// y, transformed by Matrix.
			/// </summary>
			public override GrapeCity.Documents.Common.Quadrilateral GetBounds()
			{
				var bl = new PointF(0, this.FontAscent);
				var br = new PointF(0, -this.FontDescent);
				var tl = new PointF(this.GetSize(), this.FontAscent);
				var tr = new PointF(tl.X, -this.FontDescent);
				return new GrapeCity.Documents.Common.Quadrilateral(Matrix.Transform(br), Matrix.Transform(bl), Matrix.Transform(tl), Matrix.Transform(tr));
			}
			public override TextBlock CreateSame()
			{
				return new HTextBlock { FontAscent = this.FontAscent, FontDescent = this.FontDescent };
			}
			public float FontAscent;
			public float FontDescent;

			public override GrapeCity.Documents.Common.Quadrilateral GetItemBounds(int i)
			{
				// The item's start is the sum of all earlier items, kerning adjustments included.
				float x = this.GetSize(0, i);
				var bl = new PointF(x, this.FontAscent);
				var br = new PointF(x, -this.FontDescent);
				var tl = new PointF(x + this[i].Dimension + this[i].Spacing, this.FontAscent);
				var tr = new PointF(tl.X, -this.FontDescent);
				return new GrapeCity.Documents.Common.Quadrilateral(Matrix.Transform(br), Matrix.Transform(bl), Matrix.Transform(tl), Matrix.Transform(tr));
			}
        }
		/// <summary>
		/// Vertical block: advances run along y, while LeftOffset and RightOffset bound the glyphs
		/// across the column.
		/// </summary>
		internal class VTextBlock : TextBlock
		{
			public System.Single LeftOffset, RightOffset;

			public override GrapeCity.Documents.Common.Quadrilateral GetBounds()
			{
				var bl = new PointF(this.LeftOffset, 0);
				var br = new PointF(this.RightOffset, 0);
				var tr = new PointF(this.RightOffset, this.GetSize());
				var tl = new PointF(this.LeftOffset, tr.Y);
				return new GrapeCity.Documents.Common.Quadrilateral(Matrix.Transform(tl), Matrix.Transform(bl), Matrix.Transform(br), Matrix.Transform(tr));
			}
			public override TextBlock CreateSame()
			{
				return new VTextBlock { LeftOffset = this.LeftOffset, RightOffset = this.RightOffset };
			}
            public override GrapeCity.Documents.Common.Quadrilateral GetItemBounds(int i)
            {
				float y = this.GetSize(0, i);
				var bl = new PointF(this.LeftOffset, y);
				var br = new PointF(this.RightOffset, y);
				var tr = new PointF(this.RightOffset, y + this[i].Dimension + this[i].Spacing);
				var tl = new PointF(this.LeftOffset, tr.Y);
				return new GrapeCity.Documents.Common.Quadrilateral(Matrix.Transform(tl), Matrix.Transform(bl), Matrix.Transform(br), Matrix.Transform(tr));
            }
        }

		/// <summary>
		/// Calls GetMapFontMetrics first, which also creates m_Renderer, so ReadChar below has a
		/// renderer. Spacing is divided by font size so it matches the per-unit glyph widths, e.g.
		/// Tc 1 at size 10 adds 0.1 per character.
		/// </summary>
		private HTextBlock BuildHTextBlock(ContentStreamProcessor csp, PdfArray str, bool updateTextMatrix)
		{
			float fontAscent, fontDescent, avgWidth;
			this.GetMapFontMetrics(csp.Doc, out fontAscent, out fontDescent, out avgWidth);
			var r = new HTextBlock();
			r.Matrix = csp.GetTextRenderingMatrix();
			r.FontAscent = fontAscent;
			r.FontDescent = fontDescent;
			r.Renderer = this.m_Renderer;
			float fontSize = csp.CurrentGraphicsState.FontSize;
			float charSpace = csp.CurrentGraphicsState.TextCharacterSpacing / fontSize;
			float wordSpace = csp.CurrentGraphicsState.TextWordSpacing / fontSize;
			int letters = 0;
			int spaces = 0;
			float width = 0;
			for (int i = 0; i < str.Count; i++)
			{
				PdfString s;
				if (str.TryGetString(i, out s, false))
				{
					int p = 0;
					CharInfo ci;
					while (this.ReadChar(s, ref p, out ci))
					{
						r.Add(new TextBlockItem { Dimension = ci.Width, Spacing = charSpace + (ci.IsSpace ? wordSpace : 0), CharInfo = ci });

						width += ci.Width;
						letters++;
						if (ci.IsSpace)
						{
							spaces++;
						}
					}
				}
				else
				{
					float ki;
					if (!str.TryGetFloat(i, out ki)) ki = 0;
					// Array numbers are thousandths of a unit subtracted from the position: -250
					// becomes an advance of +0.25, 120 moves back by 0.12.
					ki = -ki / 1000f;
					r.Add(new TextBlockItem { Dimension = ki, Spacing = 0 });

					width += ki;
				}
			}
			if (updateTextMatrix)
			{
				// The letter and space counts let the processor add character and word spacing
				// when it advances the text matrix.
				csp.ApplyTxToTm(width, letters, spaces);
			}
			return r;
		}
		/// <summary>
		/// Same walk as the horizontal builder but advancing by W1 and tracking the horizontal
		/// extent of each glyph.
		/// </summary>
		private VTextBlock BuildVTextBlock(ContentStreamProcessor csp, PdfArray str, bool updateTextMatrix)
		{
			if (this.m_Renderer == null)
			{
				this.m_Renderer = this.CreateRenderer(csp.Doc);
			}
			var r = new VTextBlock();
			r.Matrix = csp.GetTextRenderingMatrix();
			r.Renderer = this.m_Renderer;
			float fontSize = csp.CurrentGraphicsState.FontSize;
			float charSpace = csp.CurrentGraphicsState.TextCharacterSpacing / fontSize;
			float wordSpace = csp.CurrentGraphicsState.TextWordSpacing / fontSize;
			int letters = 0;
			int spaces = 0;
			float height = 0;
			float vx0 = float.MaxValue, vx1 = float.MinValue;
			for (int i = 0; i < str.Count; i++)
			{
				PdfString s;
				if (str.TryGetString(i, out s, false))
				{
					int p = 0;
					CharInfo ci;
					while (this.ReadChar(s, ref p, out ci))
					{
						// A glyph spans -Vx to -Vx+Width across the column; Vx 0.5 with width 1
						// gives -0.5 to 0.5.
						vx0 = Math.Min(vx0, -ci.Vx);
						vx1 = Math.Max(vx1, -ci.Vx + ci.Width);

						r.Add(new TextBlockItem { Dimension = ci.W1, Spacing = charSpace + (ci.IsSpace ? wordSpace : 0), CharInfo = ci });

						height += ci.W1;
						letters++;
						if (ci.IsSpace)
						{
							spaces++;
						}
					}
				}
				else
				{
					float ki;
					if (!str.TryGetFloat(i, out ki)) ki = 0;
					ki = -ki / 1000f;
					r.Add(new TextBlockItem { Dimension = ki, Spacing = 0 });

					height += ki;
				}
			}
			// With no characters these stay at float.MaxValue and float.MinValue.
			r.LeftOffset = vx0;
			r.RightOffset = vx1;
			if (updateTextMatrix)
			{
				csp.ApplyTyToTm(height, letters, spaces);
			}
			return r;
		}
		/// <summary>
		/// Defaults apply only when ascent and descent are both zero; one zero value alone is kept.
		/// Descent is returned as a positive magnitude.
		/// </summary>
		internal void GetMapFontMetrics(PdfDocument doc, out float ascent, out float descent, out float avgWidth)
        {
            if (this.m_Renderer == null)
            {
                this.m_Renderer = this.CreateRenderer(doc);
            }
            this.m_Renderer.GetMapFontMetrics(out ascent, out descent, out avgWidth);
            if (FC.EQ(ascent, 0) && FC.EQ(descent, 0))
            {
                ascent = c_DefAscent;
                descent = c_DefDescent;
            }
            descent = Math.Abs(descent);

            if (FC.EQ(avgWidth, 0))
            {
                avgWidth = c_DefAvgWidth;
            }
        }
		/// <summary>
		/// Chooses the vertical or horizontal layout from Vertical; when updateTextMatrix is set
		/// the processor's text matrix is also advanced past the run.
		/// </summary>
		internal TextBlock BuildTextBlock(ContentStreamProcessor csp, PdfArray str, bool updateTextMatrix)
        {
            if (this.Vertical)
            {
				return BuildVTextBlock(csp, str, updateTextMatrix);
			}
			else
            {
				return BuildHTextBlock(csp, str, updateTextMatrix);
			}
        }
    }
}
