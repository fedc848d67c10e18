/*
 * Reads a PDF Type3 font, meaning its bounding box, font matrix, per-glyph procedures and
 * resources, and renders text drawn with it. The nested renderer builds an info record for each
 * code. The record holds Unicode text, a width from Widths passed through FontMatrix, and the
 * d0/d1 operands and raw bytes of the glyph's content stream, found by the encoding's glyph name
 * in CharProcs. Draw hands each glyph to the content-stream renderer and advances the text matrix.
 * The advance is the glyph width plus character and, for spaces, word spacing. When the base
 * metrics are zero, they fall back to FontBBox transformed by FontMatrix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Pdf.Writer;
using Matrix3x2 = System.Numerics.Matrix3x2;

namespace GrapeCity.Documents.Pdf.Text
{
  internal class FontType3 : FontSimple
  {
    #region ** fields

    internal RectangleF FontBBox;
    internal Matrix3x2 FontMatrix;
    internal CharProcsDef CharProcs;
    internal ResourceDictionary ResourceDictionary;

    #endregion

    #region object model

    internal override string Subtype => "Type3";
    internal override EmbeddedFontProgramBase EmbeddedFontProgram => null;
    public override bool IsEmbedded => false;

    internal FontType3()
    {
    }

    internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      FontBBox = pdh.GetRect("FontBBox", RectangleF.Empty);
      FontMatrix = pdh.GetMatrix("FontMatrix", Matrix3x2.Identity);
      CharProcs = pdh.GetObject<CharProcsDef, CharProcsDef, IPdfDictHolder>(doc, "CharProcs", CharProcsDef.Parser.Instance);
      ResourceDictionary = pdh.GetObject<ResourceDictionary, ResourceDictionary, IPdfDictHolder>(doc, "Resources", ResourceDictionary.Parser.Instance);
    }

    private protected override Renderer CreateRenderer(PdfDocument doc)
    {
      return new Type3Renderer(doc, this);
    }

    public override GrapeCity.Documents.Text.Font CreateNativeFont()
    {
      return null;
    }

    #endregion

    internal class CharProcsDef : PdfIndirectSerializableObject
    {
      public readonly Dictionary<string, CharContentStream> Items = new Dictionary<string, CharContentStream>();

      internal void Read(PdfDocument doc, IPdfDictHolder pdh)
      {
        // Each dictionary key is a glyph name. Keys whose value GetObject returns as null are left
        // out of Items.
        foreach (var key in pdh.Value.Keys)
        {
          var str = pdh.GetObject<CharContentStream, CharContentStream, PdfStreamObject>(doc, key, CharContentStream.Parser.Instance);
          if (str != null)
            Items.Add(key, str);
        }
      }

      internal class Parser : PdfObjParser<CharProcsDef, IPdfDictHolder>
      {
        protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out CharProcsDef obj)
        {
          obj = new CharProcsDef();
          obj.Read(parser.Doc, value);
          return true;
        }

        public static readonly Parser Instance = new Parser();
      }
    }

    internal class CharContentStream : ContentStream
    {
      internal class Parser : PdfObjParser<CharContentStream, PdfStreamObject>
      {
        protected override bool TryParse(PdfParser parser, PdfStreamObject value, out CharContentStream obj)
        {
          obj = new CharContentStream();
          obj.Read(value);
          return true;
        }

        public static readonly Parser Instance = new Parser();
      }
    }

    internal class Type3CharInfo : CharInfo
    {
      public bool HasDoperator;
      public bool Colored;
      public float Wx, Wy, URy, URx, LLy,  LLx;
      public byte[] ContentStreamData;
    }

    private protected class Type3Renderer : Renderer
    {
      public readonly PdfDocument Doc;
      
      public Type3Renderer(PdfDocument doc, FontType3 pdfFont) : base(pdfFont)
      {
        Doc = doc;
      }
      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var font = (FontType3) PdfFont;

        var info = new Type3CharInfo {PdfCode = pdfCode};

        // With no Unicode mapping for the code, the text comes from PdfCodeToString instead.
        if (!font.TryGetUnicode((byte) pdfCode, out info.Text))
          info.Text = PdfCodeToString((byte) pdfCode);

        info.IsSpace = !string.IsNullOrEmpty(info.Text) &&
                       info.Text.Length == 1 && info.Text[0] == ' ';


        if (font.Widths != null)
        {
          // The division and the later multiplication by 1000 cancel, so the raw Widths value goes
          // through FontMatrix. For example, Widths 500 with a matrix scaling by 0.001 yields a
          // width of 0.5.
          info.Width = font.Widths[(byte) pdfCode] / 1000f;
        }
        var p = new PointF(info.Width*1000, 0);
        p = font.FontMatrix.Transform(p);
        info.Width = p.X;
        var glyphName = font.Encoding.CodeToGlyphName[pdfCode];
        // Only a glyph that has a procedure gets d0/d1 values and content bytes. Otherwise
        // HasDoperator stays false.
        if (font.CharProcs.Items.TryGetValue(glyphName, out var csObject))
        {
          using var s = csObject.GetStream();
          var reader = new ContentStreamReader(Doc, s, false, null);
          while (reader.Next())
          {
            // d0 is written "wx wy d0", so the operands pop in reverse order. If a pop fails,
            // scanning continues with the next operator. The loop stops at the first complete d0
            // or d1.
            if (reader.Operator == "d0")
            {
              if (!reader.Operands.TryPopFloat(out info.Wy) ||
                  !reader.Operands.TryPopFloat(out info.Wx))
                continue;
              info.Colored = false;
              info.HasDoperator = true;
              break;
            }
            // d1 is written "wx wy llx lly urx ury d1", and its operands are popped from ury back
            // to wx. d1 marks the glyph as not Colored.
            if (reader.Operator == "d1")
            {
              if (!reader.Operands.TryPopFloat(out info.URy) ||
                  !reader.Operands.TryPopFloat(out info.URx) ||
                  !reader.Operands.TryPopFloat(out info.LLy) ||
                  !reader.Operands.TryPopFloat(out info.LLx) ||
                  !reader.Operands.TryPopFloat(out info.Wy) ||
                  !reader.Operands.TryPopFloat(out info.Wx))
                continue;
              info.Colored = true;
              info.HasDoperator = true;
              break;

            }
          }

          // The reader has already advanced the stream, so it is rewound before the whole
          // procedure is copied for DrawType3Glyph.
          s.Seek(0, SeekOrigin.Begin);
          var data = new byte[s.Length];
          s.Read(data, 0, data.Length);
          info.ContentStreamData = data;

        }

        return info;
      }

      public override void GetMapFontMetrics(out float ascent, out float descent,
        out float avgWidth)
      {
        base.GetMapFontMetrics(out ascent, out descent, out avgWidth);
        // The fallback runs only when ascent and descent are both zero, or when avgWidth is zero.
        // Nonzero base values are kept.
        if ((ascent == 0 && descent == 0) || avgWidth == 0)
        {
          var font = ((FontType3) PdfFont);
          var p1 = font.FontMatrix.Transform(font.FontBBox.Left, font.FontBBox.Top);
          var p2 = font.FontMatrix.Transform(font.FontBBox.Right, font.FontBBox.Bottom);
          if (ascent == 0 && descent == 0)
          {
            // If one transformed corner lies on the baseline, the whole height counts as ascent.
            // For example, Y values 0 and 0.8 give ascent 0.8 and descent 0.
            if (p1.Y == 0f  || p2.Y == 0f)
            {
              ascent = Math.Abs(Math.Abs(p2.Y) - Math.Abs(p1.Y));
              descent = 0;
            }
            else
            {
              ascent = Math.Abs(p2.Y);
              descent = Math.Abs(p1.Y);
            }
          }
          if (avgWidth == 0)
          {
            avgWidth = Math.Abs(Math.Abs(p2.X) - Math.Abs(p1.X));
          }
        }
      } 

      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var font = (FontType3) PdfFont;
        var fontSize = csr.CurrentGraphicsState.FontSize;
        // Spacing is divided by the font size here because the advance is multiplied by it again
        // below. Horizontal scaling turns a percentage into a factor, so 100 becomes 1.
        var tc = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var tw = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var th = csr.CurrentGraphicsState.TextHorizontalScaling / 100f;

        var count = str.Count;
        AllocArrays(count);
        for (int i = 0; i < count; i++)
        {
          var charInfo = (Type3CharInfo)GetCharInfo(str[i], 1);

          csr.DrawType3Glyph(font, charInfo);

          PointF p;
          // A d0/d1 width is in glyph space and is transformed here. Without one, the stored Width
          // times 1000 is used.
          if (charInfo.HasDoperator)
          {
            p = new PointF { X = charInfo.Wx };
          }
          else
          {
            p = new PointF { X = charInfo.Width * 1000 };
          }

          p = font.FontMatrix.Transform(p);

          p.X += tc;
          // Word spacing applies only to a character whose text is a single space.
          if (charInfo.IsSpace)
            p.X += tw;

          // For example, Wx 500, a 0.001 matrix, zero spacing, font size 12 and scaling 100 move
          // the text matrix by 6.
          csr.ApplyTxToTm(p.X * fontSize * th);
        }
      }
    }
  }
}
