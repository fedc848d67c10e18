using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Writer
{
    internal class PdfContentStreamWriter : PdfStreamWriterBase
    {
        /// <summary>
        /// The writer's copy of the graphics state lets the Op* methods skip operators whose value
        /// is already current; writing raw fragments bypasses it.
        /// </summary>
        public readonly GraphicsState CurrentGraphicsState = new GraphicsState();

        private readonly Stack<GraphicsState> m_SavedGraphicsStates = new Stack<GraphicsState>();

        public PdfContentStreamWriter(PdfDocument doc,
            Stream stream,
            GraphicsState initialGraphicsState,
            bool needDelimiter = false)
            : base(doc, stream)
        {
            // When true, the first token is preceded by a separator because the stream is appended
            // to existing content.
            m_NeedDelimiter = needDelimiter;
            if (initialGraphicsState != null)
            {
                CurrentGraphicsState.AssignFrom(initialGraphicsState);
            }
        }

        /// <summary>
        /// Content-stream operators are written without encryption here; the whole stream is
        /// handled as one object.
        /// </summary>
        protected override SecurityHandlerBase EncryptHandler => null;

        /// <summary>
        /// Modifies the current transformation matrix (CTM) by concatenating the specified matrix with it.
        /// </summary>
        /// <param name="m">The matrix by which the CTM is to be concatenated.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.3.2: Modifying the Current Transformation Matrix.
        /// </remarks>
        public void OpModifyCurrentTransformationMatrix(Matrix3x2 m)
        {
            BeginOperator();
            Write(m);
            EndOperator(cs_cm);
            // The new matrix is applied before the existing CTM, as the cm operator requires, so
            // the cached state matches what the viewer computes.
            CurrentGraphicsState.Matrix = Matrix3x2.Multiply(m, CurrentGraphicsState.Matrix);
        }

        /// <summary>
        /// Saves the current graphics state on the graphics state stack.
        /// </summary>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.2: Graphics State Stack.
        /// </remarks>
        public void OpSaveGraphicsState()
        {
            // q and Q push and pop a copy of CurrentGraphicsState, so after Q the cache matches
            // the restored state.
            var saved = new GraphicsState();
            saved.AssignFrom(CurrentGraphicsState);
            m_SavedGraphicsStates.Push(saved);
            BeginOperator();
            EndOperator(cs_q);
        }

        /// <summary>
        /// Restores the graphics state from the graphics state stack.
        /// </summary>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.2: Graphics State Stack.
        /// </remarks>
        public void OpRestoreGraphicsState()
        {
            if (m_SavedGraphicsStates.Count > 0)
            {
                CurrentGraphicsState.AssignFrom(m_SavedGraphicsStates.Pop());
            }
            BeginOperator();
            EndOperator(cs_Q);
        }

        /// <summary>
        /// Sets the line width in the graphics state.
        /// </summary>
        /// <param name="lineWidth">The new line width in the graphics state.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.3.2: Line Width.
        /// </remarks>
        public void OpSetLineWidth(float lineWidth)
        {
            // Exact float equality is used; values differing by a rounding error are written
            // again.
            if (CurrentGraphicsState.LineWidth == lineWidth)
            {
                return;
            }

            CurrentGraphicsState.LineWidth = lineWidth;
            BeginOperator();
            Write(lineWidth);
            EndOperator(cs_w);
        }

        /// <summary>
        /// Sets the line dash pattern in the graphics state.
        /// </summary>
        /// <param name="dashPhase">The phase of the line dash pattern.</param>
        /// <param name="dashPattern">The line dash pattern. Line dash pattern is an array of numbers specifying the lengths of 
        /// alternating dashes and gaps; the numbers must be nonnegative and not all zero.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.3.6: Line Dash Pattern.
        /// </remarks>
        public void OpSetLineDashPattern(float dashPhase, float[] dashPattern)
        {
            // A null pattern writes an empty array, which is the solid line.
            if (CurrentGraphicsState.LineDashPhase == dashPhase && GrapeCity.Documents.Common.Util.AreListsEqual(CurrentGraphicsState.LineDashPattern, dashPattern))
            {
                return;
            }

            CurrentGraphicsState.LineDashPattern = dashPattern;
            CurrentGraphicsState.LineDashPhase = dashPhase;
            BeginOperator();
            BeginArray();
            if (dashPattern != null)
            {
                for (int i = 0; i < dashPattern.Length; ++i)
                {
                    Write(dashPattern[i]);
                }
            }
            EndArray();
            Write(dashPhase);
            EndOperator(cs_d);
        }

        /// <summary>
        /// Sets the line cap style parameter in the graphics state.
        /// </summary>
        /// <param name="lineCapStyle">The line cap style.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.3.3: Line Cap Style.
        /// </remarks>
        public void OpSetLineCapStyle(LineCapStyle lineCapStyle)
        {
            if (CurrentGraphicsState.LineCapStyle == lineCapStyle)
            {
                return;
            }

            CurrentGraphicsState.LineCapStyle = lineCapStyle;
            BeginOperator();
            Write((int)lineCapStyle);
            EndOperator(cs_J);
        }

        /// <summary>
        /// Sets the line join style parameter in the graphics state.
        /// </summary>
        /// <param name="lineJoinStyle">The line join style.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.3.4: Line Join Style.
        /// </remarks>
        public void OpSetLineJoinStyle(LineJoinStyle lineJoinStyle)
        {
            if (CurrentGraphicsState.LineJoinStyle == lineJoinStyle)
            {
                return;
            }

            CurrentGraphicsState.LineJoinStyle = lineJoinStyle;
            BeginOperator();
            Write((int)lineJoinStyle);
            EndOperator(cs_j);
        }

        /// <summary>
        /// Sets the miter limit parameter in the graphics state.
        /// </summary>
        /// <param name="miterLimit">The miter limit is a number that controls the maximum length of the mitered join.</param>
        /// <remarks>
        /// PDF Reference v1.7, sec. 8.4.3.5: Miter Limit.
        /// </remarks>
        public void OpSetMiterLimit(float miterLimit)
        {
            if (CurrentGraphicsState.MiterLimit == miterLimit)
            {
                return;
            }

            CurrentGraphicsState.MiterLimit = miterLimit;
            BeginOperator();
            Write(miterLimit);
            EndOperator(cs_M);
        }

        /// <summary>
        /// Sets the non-stroke color space to the Pattern color space and establishes a new pattern as the current non-stroke color.
        /// </summary>
        /// <param name="patternName">Name of the pattern.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="resourceDictionary">The page resources.</param>
        public void OpSetNonstrokeColor(string patternName, PatternBase pattern, ResourceDictionary resourceDictionary)
        {
            // Only the pattern name is compared; a different pattern object under the same name is
            // not written.
            if (CurrentGraphicsState.NonstrokeColor is Pattern.Color c && c.PatternName == patternName)
            {
                return;
            }

            CurrentGraphicsState.NonstrokeColor = new Pattern.Color(patternName, pattern);
            // The state is updated before writing, so the color object writes its own color-space
            // and color operators.
            CurrentGraphicsState.NonstrokeColor.Write(this, resourceDictionary, false);
        }

        /// <summary>
        /// Sets the non-stroke color space to the Pattern color space and establishes a new uncolored pattern as the current non-stroke color.
        /// </summary>
        /// <param name="patternName">Name of the pattern.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="underlying">The underlying color.</param>
        /// <param name="resourceDictionary">The page resources.</param>
        public void OpSetNonstrokeColor(string patternName, PatternBase pattern, System.Drawing.Color underlying, ResourceDictionary resourceDictionary)
        {
            if (CurrentGraphicsState.NonstrokeColor is UncoloredPattern.Color c
                && c.PatternName == patternName
                && ColorSpace.ColorBase.AreEquals(c.Underlying, underlying))
            {
                return;
            }

            CurrentGraphicsState.NonstrokeColor = new UncoloredPattern.Color(ColorSpace.DeviceRGBUncoloredPattern,
                patternName, pattern, new DeviceRGB.Color(underlying));
            CurrentGraphicsState.NonstrokeColor.Write(this, resourceDictionary, false);
        }

        /// <summary>
        /// Sets text font and size.
        /// </summary>
        /// <param name="font">Font.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="resourceDictionary">The page resources.</param>
        public void OpSetTextFontAndSize(Text.Font font, float fontSize, ResourceDictionary resourceDictionary)
        {
            // Fonts are compared by reference, so an equal but separate Font instance causes a new
            // Tf.
            if ((object)CurrentGraphicsState.Font == (object)font && CurrentGraphicsState.FontSize == fontSize)
            {
                return;
            }

            CurrentGraphicsState.Font = font;
            // The resource name is looked up before writing; the name prefix is passed as "F".
            CurrentGraphicsState.FontName = resourceDictionary.GetFontResourceName(font, "F");
            CurrentGraphicsState.FontSize = fontSize;
            BeginOperator();
            WriteName(CurrentGraphicsState.FontName);
            Write(fontSize);
            EndOperator(cs_Tf);
        }

        /// <summary>
        /// Sets the <c>text rendering mode</c> of text.
        /// </summary>
        /// <param name="textRenderingMode">The text rendering mode.</param>
        public void OpSetTextRenderingMode(TextRenderingMode textRenderingMode)
        {
            if (CurrentGraphicsState.TextRenderingMode == textRenderingMode)
            {
                return;
            }

            CurrentGraphicsState.TextRenderingMode = textRenderingMode;
            BeginOperator();
            Write((int)textRenderingMode);
            EndOperator(cs_Tr);
        }

        /// <summary>
        /// Sets the horizontal scaling of text subsequently shown in a text object with the <c>Tj</c> operator.
        /// </summary>
        /// <param name="scale">The horizontal scaling.</param>
        public void OpSetTextHorizontalScaling(float scale)
        {
            if (CurrentGraphicsState.TextHorizontalScaling == scale)
            {
                return;
            }

            CurrentGraphicsState.TextHorizontalScaling = scale;
            BeginOperator();
            Write(scale);
            EndOperator(cs_Tz);
        }

        public void WriteString(byte[] value, int length)
        {
            WriteDelim();
            // Each byte can expand to up to four output bytes when escaped, so the buffer is sized
            // for that plus the two parentheses.
            if (m_Buf.Length < value.Length * 4 + 2)
            {
                m_Buf = new byte[value.Length * 4 + 2];
            }
            int pos = 0;
            m_Buf[pos++] = (byte)'(';
            // Only the first length bytes are written; value may be a larger reused buffer.
            for (int i = 0; i < length; ++i)
            {
                EncodeChar((char)value[i], m_Buf, ref pos);
            }
            m_Buf[pos++] = (byte)')';
            m_Stream.Write(m_Buf, 0, pos);
            m_NeedDelimiter = true;
        }

        /// <summary>
        /// Writes the fragment of content stream defined by the byte sequence.
        /// </summary>
        /// <param name="def">The byte array representing fragment of content stream.</param>
        public void WriteContentFragment(byte[] def)
        {
            if (def == null || def.Length == 0)
            {
                return;
            }
            WriteDelim();
            Write(def);
            m_NeedDelimiter = true;
        }

        /// <summary>
        /// Writes the fragment of content stream defined by the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void WriteContentFragment(System.IO.Stream stream, bool seekToBegin = true)
        {
            if (stream == null)
            {
                return;
            }

            if (seekToBegin)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            // Reading one byte first lets an empty stream write nothing, and decides from it
            // whether a separator is needed.
            int ch = stream.ReadByte();
            if (ch < 0)
            {
                return;
            }

            // A separator is added only when the fragment does not already start with whitespace
            // or a control byte.
            if (ch > ' ')
            {
                WriteDelim();
            }

            m_Stream.WriteByte((byte)ch);
            GrapeCity.Documents.Common.Util.CopyStream(stream, m_Stream, false);
            // The last byte is read back to decide whether the next token needs a separator; this
            // needs a seekable stream.
            stream.Seek(-1, SeekOrigin.End);
            m_NeedDelimiter = (stream.ReadByte() > ' ');
        }

        public void BeginOperator()
        {
        }

        public void EndOperator(byte[] operatorName)
        {
            WriteDelim();
            Write(operatorName);
            m_NeedDelimiter = true;
        }

        /// <summary>
        /// After [ or ] no separator is needed, so the next token is written directly.
        /// </summary>
        public void BeginArray()
        {
            WriteByte((byte)'[');
            m_NeedDelimiter = false;
        }

        public void EndArray()
        {
            WriteByte((byte)']');
            m_NeedDelimiter = false;
        }

        public void BeginDict()
        {
            Write(cs_BeginDict);
            m_NeedDelimiter = false;
        }

        public void EndDict()
        {
            Write(cs_EndDict);
            m_NeedDelimiter = false;
        }

        public void BeginDictEntry(string propName)
        {
            WriteNameInt(propName);
            // A single space separates the key from its value, because WriteNameInt does not
            // update the delimiter flag.
            WriteByte((byte)' ');
            Write(cs_BeginDict);
            m_NeedDelimiter = false;
        }

        public void EndDictEntry()
        {
            Write(cs_EndDict);
            m_NeedDelimiter = false;
        }

        public void AddDictEntry(string key, float value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(value);
        }

        public void AddDictEntry(string key, double value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(value);
        }

        public void AddDictEntry(string key, int value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(value);
        }

        public void AddDictEntryName(string key, string value)
        {
            // Null or empty names are skipped, so the key is left out of the dictionary instead of
            // being written with no value.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            WriteNameInt(key);
            WriteByte((byte)' ');
            WriteNameInt(value);
        }

        public void AddDictEntry(string key, bool value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(value);
        }

        public void AddDictEntryNull(string key)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(cs_null);
        }

        public void AddDictEntryString(string key, IList<byte> value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            WriteString(value);
        }

        public void AddDictEntry(string key, RectangleF value)
        {
            WriteNameInt(key);
            WriteByte((byte)' ');
            Write(value);
        }

        /// <summary>
        /// The type checks run in this order: float and int are taken before the general number
        /// check, and PdfString is checked before IList.
        /// </summary>
        public void WriteObject(object v)
        {
            if (v is float float1)
            {
                Write(float1);
                return;
            }
            else if (v is int int1)
            {
                Write(int1);
                return;
            }
            else if (v is string s)
            {
                WriteName(s);
                return;
            }
            else if (v is bool boolean)
            {
                Write(boolean);
                return;
            }
            else if (v is PdfNull)
            {
                WriteNull();
                return;
            }
            else if (v is PdfString pdfString)
            {
                WriteString((IList<byte>)pdfString);
                return;
            }
            else if (v is IList list)
            {
                BeginArray();
                WriteList(list);
                EndArray();
                return;
            }
            else if (v is IDictionary<string, object> pdfDict)
            {
                BeginDict();
                AddDictEntries(pdfDict);
                EndDict();
                return;
            }
            else if (v is RectangleF rectangleF)
            {
                Write(rectangleF);
                return;
            }
            else if (GrapeCity.Documents.Common.Util.TryAsNumber(v, out double number))
            {
                Write(number);
                return;
            }

            // Values of any other type are not written; the exception leaves the output ending
            // after any tokens already written.
            throw new InvalidOperationException();
        }

        public void WriteList(IList values)
        {
            if (values != null)
            {
                foreach (var k in values)
                {
                    WriteObject(k);
                }
            }
        }

        public void BeginArrayEntry(string propName)
        {
            WriteNameInt(propName);
            WriteByte((byte)' ');
            WriteByte((byte)'[');
            m_NeedDelimiter = false;
        }

        public void EndArrayEntry()
        {
            WriteByte((byte)']');
            m_NeedDelimiter = false;
        }

        /// <summary>
        /// This follows the same order as WriteObject, except that the key is written before each
        /// value.
        /// </summary>
        public void AddDictEntryObject(string key, object v)
        {
            if (v is float float1)
            {
                AddDictEntry(key, float1);
                return;
            }
            else if (v is int int1)
            {
                AddDictEntry(key, int1);
                return;
            }
            else if (v is string s)
            {
                AddDictEntryName(key, s);
                return;
            }
            else if (v is bool boolean)
            {
                AddDictEntry(key, boolean);
                return;
            }
            else if (v is PdfNull)
            {
                AddDictEntryNull(key);
                return;
            }
            else if (v is PdfString pdfString)
            {
                AddDictEntryString(key, pdfString);
                return;
            }
            else if (v is IList list)
            {
                BeginArrayEntry(key);
                WriteList(list);
                EndArrayEntry();
                return;
            }
            else if (v is IDictionary<string, object> pdfDict)
            {
                BeginDictEntry(key);
                AddDictEntries(pdfDict);
                EndDictEntry();
                return;
            }
            else if (v is RectangleF rectangleF)
            {
                AddDictEntry(key, rectangleF);
                return;
            }
            else if (GrapeCity.Documents.Common.Util.TryAsNumber(v, out double d))
            {
                AddDictEntry(key, d);
                return;
            }

            throw new InvalidOperationException();
        }

        public void AddDictEntries(IDictionary<string, object> values, params string[] propsToSkip)
        {
            if (values != null && values.Count > 0)
            {
                foreach (var kvp in values)
                {
                    // Keys listed in propsToSkip are left out; a null list skips nothing.
                    if (propsToSkip == null || !propsToSkip.Contains(kvp.Key))
                    {
                        AddDictEntryObject(kvp.Key, kvp.Value);
                    }
                }
            }
        }
    }
}
