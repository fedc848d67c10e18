/*
 * Dispatches the operators of a PDF content stream to overridable handler methods. A static table
 * maps each operator token to a delegate. Each delegate pops that operator's operands from the
 * enumerator's operand collection, checks them, and calls the matching virtual Op method on the
 * processor instance. Enumerate drives the loop: it advances the enumerator, looks up the current
 * operator, and invokes its delegate; unknown tokens are logged and skipped. The enumerator given
 * to the constructor is the only per-instance state the delegates touch. A subclass therefore
 * overrides only the Op methods it needs and then calls Enumerate.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Parser
{
    /// <summary>
    /// Base for content stream consumers. Derived classes get operand parsing and validation for
    /// free and see only typed arguments in their Op overrides.
    /// </summary>
    abstract class ContentStreamProcessorBase
    {
        /// <summary>
        /// Shared by every instance and filled only by the static constructor. Dictionary.Add
        /// throws on a repeated key, so each token can be registered once. Lookups use the default
        /// ordinal comparer, so "f"/"F" and "w"/"W" are distinct entries.
        /// </summary>
        private protected static readonly
            Dictionary<String, OperatorDelegate> Operators = new Dictionary<String, OperatorDelegate>();

        /// <summary>
        /// Holds both the current operator token and its operand collection. Every delegate reads
        /// operands through this field, so it must be set before Enumerate runs.
        /// </summary>
        protected IContentStreamEnumerator m_Enumerator;

        /// <summary>
        /// Most entries follow one pattern: record the operand count, pop operands last-written
        /// first, then either call the Op method or throw PdfContentStreamProcessorException. The
        /// exception gets the operator, the expected operand count and the count actually present.
        /// </summary>
        static ContentStreamProcessorBase()
        {
            // q and Q take no operands. Balancing saves against restores is not checked here and
            // is left to the handlers.
            Operators.Add("q", p => p.OpSaveGraphicsState());
            Operators.Add("Q", p => p.OpRestoreGraphicsState());

            Operators.Add("cm", p =>
            {
                // The count is captured before any pop, so the exception reports how many operands
                // were present originally, not what a partial pop left behind.
                int c = p.m_Enumerator.Operands.Count;
                // The whole matrix comes off as one Matrix3x2 via TryPopMatrix. The expected count
                // of 6 in the exception reflects the six matrix numbers.
                if (p.TryPopMatrix(out Matrix3x2 v))
                    p.OpModifyCurrentTransformationMatrix(v);
                else
                    throw new PdfContentStreamProcessorException("cm", 6, c);
            });

            Operators.Add("w", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetLineWidth(v);
                else
                    throw new PdfContentStreamProcessorException("w", 1, c);
            });

            Operators.Add("J", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopInt(out int v))
                    p.OpSetLineCapStyle(v);
                else
                    throw new PdfContentStreamProcessorException("J", 1, c);
            });

            Operators.Add("j", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopInt(out int v))
                    p.OpSetLineJoinStyle(v);
                else
                    throw new PdfContentStreamProcessorException("j", 1, c);
            });

            Operators.Add("M", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetMiterLimit(v);
                else
                    throw new PdfContentStreamProcessorException("M", 1, c);
            });

            // d is written as an array followed by a phase, e.g. "[3 2] 0 d". The phase float is
            // therefore popped first and the array second. If either is missing, the exception
            // says 2 were expected.
            Operators.Add("d", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v) && p.TryPopFloatArray(out float[] v1))
                    p.OpSetLineDashPattern(v, v1);
                else
                    throw new PdfContentStreamProcessorException("d", 2, c);
            });

            // ri is lenient. A missing or unrecognised intent only adds a warning, and only when a
            // parser log is attached. The operator is then dropped without calling
            // OpSetColorRenderingIntent.
            Operators.Add("ri", p =>
            {
                int _ = p.m_Enumerator.Operands.Count;
                if (p.TryPopEnum(out RenderingIntent v))
                    p.OpSetColorRenderingIntent(v);
                else
                    PdfDocument.ParserLog?.AddItem(
                        new LogEntryContentStreamWarning("Invalid arguments specified for [ri] operator."));
            });

            Operators.Add("i", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetFlatnessTolerance(v);
                else
                    throw new PdfContentStreamProcessorException("i", 1, c);
            });

            Operators.Add("gs", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpSetGraphicsStateParams(v);
                else
                    throw new PdfContentStreamProcessorException("gs", 1, c);
            });

            // Operands come off last-written first. For "10 20 m" the first pop yields y = 20 and
            // the second x = 10, and the handler is called in natural (x, y) order. Every
            // multi-operand entry below uses the same reverse popping.
            Operators.Add("m", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float y) && p.TryPopFloat(out float x))
                    p.OpBeginSubPath(x, y);
                else
                    throw new PdfContentStreamProcessorException("m", 2, c);
            });

            Operators.Add("l", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float y) && p.TryPopFloat(out float x))
                    p.OpAppendLine(x, y);
                else
                    throw new PdfContentStreamProcessorException("l", 2, c);
            });

            Operators.Add("c", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // For "x1 y1 x2 y2 x3 y3 c", six pops in reverse recover the three points. Because
                // && short-circuits, the first failed pop stops further popping and leads straight
                // to the exception.
                if (p.TryPopFloat(out float y3) && p.TryPopFloat(out float x3) &&
                    p.TryPopFloat(out float y2) && p.TryPopFloat(out float x2) &&
                    p.TryPopFloat(out float y1) && p.TryPopFloat(out float x1))
                    p.OpAppendBezier1(x1, y1, x2, y2, x3, y3);
                else
                    throw new PdfContentStreamProcessorException("c", 6, c);
            });

            // v supplies only the second control point and the end point. The first control point
            // is the current point, which the handler must track itself.
            Operators.Add("v", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float y3) && p.TryPopFloat(out float x3) &&
                    p.TryPopFloat(out float y2) && p.TryPopFloat(out float x2))
                    p.OpAppendBezier2(x2, y2, x3, y3);
                else
                    throw new PdfContentStreamProcessorException("v", 4, c);
            });

            // y supplies the first control point and the end point; by PDF rules the end point
            // also acts as the second control point.
            Operators.Add("y", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float y3) && p.TryPopFloat(out float x3) &&
                    p.TryPopFloat(out float y1) && p.TryPopFloat(out float x1))
                    p.OpAppendBezier3(x1, y1, x3, y3);
                else
                    throw new PdfContentStreamProcessorException("y", 4, c);
            });

            Operators.Add("h", p => p.OpCloseSubPath());

            Operators.Add("re", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // Written "x y width height re", so height comes off first and x last.
                if (p.TryPopFloat(out float h) && p.TryPopFloat(out float w) &&
                    p.TryPopFloat(out float y) && p.TryPopFloat(out float x))
                    p.OpAppendRectangle(x, y, w, h);
                else
                    throw new PdfContentStreamProcessorException("re", 4, c);
            });

            // These path-painting and clipping operators take no operands and go straight to their
            // handlers.
            Operators.Add("S", p => p.OpStrokePath());
            Operators.Add("s", p => p.OpCloseStrokePath());
            Operators.Add("f", p => p.OpFillNonZeroWindingPath());
            // F is an alias of f and dispatches to the same non-zero winding fill handler.
            Operators.Add("F", p => p.OpFillNonZeroWindingPath());
            Operators.Add("f*", p => p.OpFillEvenOddPath());
            Operators.Add("B", p => p.OpFillStrokeNonZeroWindingPath());
            Operators.Add("B*", p => p.OpFillStrokeEvenOddPath());
            Operators.Add("b", p => p.OpCloseFillStrokeNonZeroWindingPath());
            Operators.Add("b*", p => p.OpCloseFillStrokeEvenOddPath());
            Operators.Add("n", p => p.OpClosePath());
            // In PDF, W and W* take effect at the end of the following path-painting operator.
            // Their handlers are therefore called before that operator's handler.
            Operators.Add("W", p => p.OpSetClippingPathNonZeroWinding());
            Operators.Add("W*", p => p.OpSetClippingPathEvenOdd());

            Operators.Add("BT", p => p.OpBeginText());
            Operators.Add("ET", p => p.OpEndText());

            Operators.Add("Tc", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetCharacterSpacing(v);
                else
                    throw new PdfContentStreamProcessorException("Tc", 1, c);
            });

            Operators.Add("Tw", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetWordSpacing(v);
                else
                    throw new PdfContentStreamProcessorException("Tw", 1, c);
            });

            Operators.Add("Tz", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetTextHorizontalScaling(v);
                else
                    throw new PdfContentStreamProcessorException("Tz", 1, c);
            });

            Operators.Add("TL", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetTextLeading(v);
                else
                    throw new PdfContentStreamProcessorException("TL", 1, c);
            });

            // Tf is lenient as well. Both pops always run because the results are stored in
            // separate variables rather than chained with &&. A failure only logs a warning, and
            // OpSetTextFontAndSize is still called with whatever the out parameters hold, so a
            // malformed Tf does not stop the stream.
            Operators.Add("Tf", p =>
            {
                int _ = p.m_Enumerator.Operands.Count;
                bool sizeOk = p.TryPopFloat(out float fontSize);
                bool nameOk = p.TryPopName(out string fontName);
                if (!sizeOk || !nameOk)
                    PdfDocument.ParserLog?.AddItem(
                        new LogEntryContentStreamWarning("Invalid arguments specified for [Tf] operator."));
                p.OpSetTextFontAndSize(fontName, fontSize);
            });

            Operators.Add("Tr", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopInt(out int v))
                    p.OpSetTextRenderingMode(v);
                else
                    throw new PdfContentStreamProcessorException("Tr", 1, c);
            });

            Operators.Add("Ts", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float v))
                    p.OpSetTextRise(v);
                else
                    throw new PdfContentStreamProcessorException("Ts", 1, c);
            });

            Operators.Add("Td", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // Td and TD both pop ty before tx; TD's handler is expected to also update
                // leading.
                if (p.TryPopFloat(out float ty) && p.TryPopFloat(out float tx))
                    p.OpMoveToNextLine(tx, ty);
                else
                    throw new PdfContentStreamProcessorException("Td", 2, c);
            });

            Operators.Add("TD", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float ty) && p.TryPopFloat(out float tx))
                    p.OpMoveToNextLineUpdateLeading(tx, ty);
                else
                    throw new PdfContentStreamProcessorException("TD", 2, c);
            });

            Operators.Add("Tm", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopMatrix(out Matrix3x2 v))
                    p.OpSetTextMatrix(v);
                else
                    throw new PdfContentStreamProcessorException("Tm", 6, c);
            });

            Operators.Add("T*", p => p.OpMoveToNextLine());

            Operators.Add("Tj", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopString(out PdfString v))
                    p.OpShowText(v);
                else
                    throw new PdfContentStreamProcessorException("Tj", 1, c);
            });

            // In PDF, ' and " move to the next line before showing text. That movement is left
            // entirely to OpShowText1 and OpShowText2; nothing is done here beyond popping
            // operands.
            Operators.Add("'", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopString(out PdfString v))
                    p.OpShowText1(v);
                else
                    throw new PdfContentStreamProcessorException("'", 1, c);
            });

            Operators.Add("\"", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // Written "aw ac string \"", so the string comes off first, then ac, then aw. All
                // three must be present or the exception reports 3 expected.
                if (p.TryPopString(out PdfString v) &&
                    p.TryPopFloat(out float ac) &&
                    p.TryPopFloat(out float aw))
                    p.OpShowText2(aw, ac, v);
                else
                    throw new PdfContentStreamProcessorException("\"", 3, c);
            });

            Operators.Add("TJ", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // TJ takes a single array mixing strings and numeric adjustments. It is passed
                // through unparsed as an IPdfArrayHolder.
                if (p.TryPopArray(out IPdfArrayHolder v))
                    p.OpShowTextGlyphPositioning(v);
                else
                    throw new PdfContentStreamProcessorException("TJ", 1, c);
            });

            // CS and cs take the color space name only; the component values arrive later through
            // the SC/sc family.
            Operators.Add("CS", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpSetColorSpaceStroking(v);
                else
                    throw new PdfContentStreamProcessorException("CS", 1, c);
            });

            Operators.Add("cs", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpSetColorSpaceNonStroking(v);
                else
                    throw new PdfContentStreamProcessorException("cs", 1, c);
            });

            // The color-value operators pop nothing here, because their operand count depends on
            // the current color space. Their handlers must read m_Enumerator.Operands themselves.
            // G/g, RG/rg and K/k are handled the same way even though their counts are fixed.
            Operators.Add("SC", p => p.OpSetColor1Stroking());

            Operators.Add("SCN", p => p.OpSetColor2Stroking());

            Operators.Add("sc", p => p.OpSetColor1NonStroking());

            Operators.Add("scn", p => p.OpSetColor2NonStroking());

            Operators.Add("G", p => p.OpSetColorGrayStroking());

            Operators.Add("g", p => p.OpSetColorGrayNonStroking());

            Operators.Add("RG", p => p.OpSetColorRGBStroking());

            Operators.Add("rg", p => p.OpSetColorRGBNonStroking());

            Operators.Add("K", p => p.OpSetColorCMYKStroking());

            Operators.Add("k", p => p.OpSetColorCMYKNonStroking());

            // d0 and d1 belong to Type 3 glyph procedures. d0 needs two numbers, popped wy first.
            Operators.Add("d0", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopFloat(out float wy) && p.TryPopFloat(out float wx))
                    p.OpType3SetWidth(wx, wy);
                else
                    throw new PdfContentStreamProcessorException("d0", 2, c);
            });

            Operators.Add("d1", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // All six floats must pop successfully, last-written first; otherwise the
                // exception reports an expected count of 6.
                if (p.TryPopFloat(out float wy) && p.TryPopFloat(out float wx) &&
                    p.TryPopFloat(out float ury) && p.TryPopFloat(out float urx) &&
                    p.TryPopFloat(out float lly) && p.TryPopFloat(out float llx))
                    p.OpType3SetWidthAndBoundingBox(llx, lly, urx, ury, wx, wy);
                else
                    throw new PdfContentStreamProcessorException("d1", 6, c);
            });

            Operators.Add("sh", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpDrawShading(v);
                else
                    throw new PdfContentStreamProcessorException("sh", 1, c);
            });

            // Reaching BI or ID through dispatch throws InvalidOperationException. Inline image
            // content is accepted only at EI, as a whole PdfInlineImage operand.
            Operators.Add("BI", p => { throw new InvalidOperationException(); });

            Operators.Add("ID", p => { throw new InvalidOperationException(); });

            Operators.Add("EI", p =>
            {
                // When the enumerator is not parsing inline images, EI does nothing: no pop, no
                // handler call and no exception.
                if (p.m_Enumerator.ParseInlineImages)
                {
                    int c = p.m_Enumerator.Operands.Count;
                    // The assembled image must be on the operand collection as a single operand,
                    // hence the expected count of 1.
                    if (p.TryPopImage(out PdfInlineImage v))
                        p.OpEndInlineImage(v);
                    else
                        throw new PdfContentStreamProcessorException("EI", 1, c);
                }
            });

            // Do only names an XObject resource. Looking the name up in resources and drawing it
            // are left to OpDoXObject.
            Operators.Add("Do", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpDoXObject(v);
                else
                    throw new PdfContentStreamProcessorException("Do", 1, c);
            });

            Operators.Add("MP", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpMarkedContentPoint(v);
                else
                    throw new PdfContentStreamProcessorException("MP", 1, c);
            });

            Operators.Add("DP", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                // DP and BDC are written "tag properties DP". The properties operand is either an
                // inline dictionary or a resource name, so it is popped first with both outputs
                // nullable, and the tag name second.
                if (p.TryPopPropertyList(out IPdfDictHolder? v1, out string? v2) &&
                    p.TryPopName(out string v0))
                    p.OpMarkedContentPoint2(v0, v1, v2);
                else
                    throw new PdfContentStreamProcessorException("DP", 2, c);
            });

            Operators.Add("BMC", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopName(out string v))
                    p.OpBeginMarkedContent(v);
                else
                    throw new PdfContentStreamProcessorException("BMC", 1, c);
            });

            Operators.Add("BDC", p =>
            {
                int c = p.m_Enumerator.Operands.Count;
                if (p.TryPopPropertyList(out IPdfDictHolder? v1, out string? v2) &&
                    p.TryPopName(out string v0))
                    p.OpBeginMarkedContent2(v0, v1, v2);
                else
                    throw new PdfContentStreamProcessorException("BDC", 2, c);
            });

            // EMC, BX and EX take no operands. Matching them against BMC/BDC and BX is not checked
            // here.
            Operators.Add("EMC", p => p.OpEndMarkedContent());

            Operators.Add("BX", p => p.OpBeginCompatibilitySection());

            Operators.Add("EX", p => p.OpEndCompatibilitySection());
        }


        /// <summary>
        /// Stores the enumerator without checks; all operator and operand state lives in it.
        /// </summary>
        public ContentStreamProcessorBase(IContentStreamEnumerator enumerator)
        {
            m_Enumerator = enumerator;
        }

        /// <summary>
        /// Runs until Next returns false. After each Next, the current Operator and its Operands
        /// are handed to the delegate, which pops them at once. An exception thrown by a delegate
        /// ends the loop and propagates to the caller.
        /// </summary>
        protected virtual void Enumerate()
        {
            while (m_Enumerator.Next())
            {
                // The delegate receives this, so the derived class's overrides are what actually
                // run.
                if (Operators.TryGetValue(m_Enumerator.Operator, out OperatorDelegate op))
                    op(this);
                else
                {
                    // An unknown token is only logged, when a log is attached, and its operands
                    // are not popped here.
                    PdfDocument.ParserLog?.AddItem(
                        new LogEntryContentStreamWarning($"Unknown operator [{m_Enumerator.Operator}]."));
                    // Just ignore invalid/unsupported operators
                }
            }
        }

        /// <summary>
        /// Each wrapper forwards to the same-named method on m_Enumerator.Operands. Its bool result
        /// decides whether an operator entry calls its handler or fails.
        /// </summary>
        protected bool TryPopFloat(out float v) => m_Enumerator.Operands.TryPopFloat(out v);
        protected bool TryPopInt(out int v) => m_Enumerator.Operands.TryPopInt(out v);
        protected bool TryPopMatrix(out Matrix3x2 v) => m_Enumerator.Operands.TryPopMatrix(out v);
        protected bool TryPopName(out string v) => m_Enumerator.Operands.TryPopName(out v);
        protected bool TryPopArray(out IPdfArrayHolder v) => m_Enumerator.Operands.TryPopArray(out v);
        protected bool TryPopImage(out PdfInlineImage v) => m_Enumerator.Operands.TryPopImage(out v);

        /// <summary>
        /// Both outputs are nullable because a property list may be given inline or by resource
        /// name.
        /// </summary>
        protected bool TryPopPropertyList(out IPdfDictHolder? dict, out string? propertyListResourceName) =>
            m_Enumerator.Operands.TryPopPropertyList(out dict, out propertyListResourceName);

        protected bool TryPopFloatArray(out float[] v) => m_Enumerator.Operands.TryPopFloatArray(out v);
        /// <summary>
        /// Constrained to value types; the operator table uses it only for ri with RenderingIntent.
        /// </summary>
        protected bool TryPopEnum<T>(out T v) where T : struct => m_Enumerator.Operands.TryPopEnum(out v);
        protected bool TryPopString(out PdfString v) => m_Enumerator.Operands.TryPopString(out v);
        /// <summary>
        /// Default handlers do nothing. Operators a subclass does not override are still validated
        /// and have their operands consumed, but otherwise have no effect.
        /// </summary>
        protected virtual void OpSaveGraphicsState() { }
        protected virtual void OpRestoreGraphicsState() { }
        protected virtual void OpModifyCurrentTransformationMatrix(Matrix3x2 m) { }
        protected virtual void OpSetLineWidth(float lineWidth) { }
        protected virtual void OpSetLineCapStyle(int lineCap) { }
        protected virtual void OpSetLineJoinStyle(int lineJoin) { }
        protected virtual void OpSetMiterLimit(float miterLimit) { }
        /// <summary>
        /// dashPhase comes first here, although it is written last in the stream.
        /// </summary>
        protected virtual void OpSetLineDashPattern(float dashPhase, float[] dashPattern) { }
        protected virtual void OpSetColorRenderingIntent(RenderingIntent renderingIntent) { }
        protected virtual void OpSetFlatnessTolerance(float flatnessTolerance) { }
        protected virtual void OpSetGraphicsStateParams(string dictName) { }
        protected virtual void OpBeginSubPath(float x, float y) { }
        protected virtual void OpAppendLine(float x, float y) { }
        /// <summary>
        /// OpAppendBezier1, 2 and 3 serve the c, v and y operators respectively.
        /// </summary>
        protected virtual void OpAppendBezier1(float x1, float y1, float x2, float y2, float x3, float y3) { }
        protected virtual void OpAppendBezier2(float x2, float y2, float x3, float y3) { }
        protected virtual void OpAppendBezier3(float x1, float y1, float x3, float y3) { }
        protected virtual void OpCloseSubPath() { }
        protected virtual void OpAppendRectangle(float x, float y, float width, float height) { }
        protected virtual void OpStrokePath() { }
        protected virtual void OpCloseStrokePath() { }
        protected virtual void OpFillNonZeroWindingPath() { }
        protected virtual void OpFillEvenOddPath() { }
        protected virtual void OpFillStrokeNonZeroWindingPath() { }
        protected virtual void OpFillStrokeEvenOddPath() { }
        protected virtual void OpCloseFillStrokeNonZeroWindingPath() { }
        protected virtual void OpCloseFillStrokeEvenOddPath() { }
        protected virtual void OpClosePath() { }
        protected virtual void OpSetClippingPathNonZeroWinding() { }
        protected virtual void OpSetClippingPathEvenOdd() { }
        protected virtual void OpBeginText() { }
        protected virtual void OpEndText() { }
        protected virtual void OpSetCharacterSpacing(float charSpace) { }
        protected virtual void OpSetWordSpacing(float wordSpace) { }
        protected virtual void OpSetTextHorizontalScaling(float scale) { }
        protected virtual void OpSetTextLeading(float leading) { }
        protected virtual void OpSetTextFontAndSize(string fontName, float fontSize) { }
        protected virtual void OpSetTextRenderingMode(int renderingMode) { }
        protected virtual void OpSetTextRise(float rise) { }
        protected virtual void OpMoveToNextLine(float tx, float ty) { }
        protected virtual void OpMoveToNextLineUpdateLeading(float tx, float ty) { }
        protected virtual void OpSetTextMatrix(Matrix3x2 m) { }
        protected virtual void OpMoveToNextLine() { }
        protected virtual void OpShowText(PdfString str) { }
        protected virtual void OpShowText1(PdfString str) { }
        protected virtual void OpShowText2(float aw, float ac, PdfString str) { }
        protected virtual void OpShowTextGlyphPositioning(IPdfArrayHolder str) { }
        protected virtual void OpSetColorSpaceStroking(string name) { }
        protected virtual void OpSetColorSpaceNonStroking(string name) { }
        /// <summary>
        /// Color1 handlers serve SC/sc and Color2 handlers serve SCN/scn; none of them receives
        /// operands as arguments.
        /// </summary>
        protected virtual void OpSetColor1Stroking() { }
        protected virtual void OpSetColor1NonStroking() { }
        protected virtual void OpSetColor2Stroking() { }
        protected virtual void OpSetColor2NonStroking() { }
        protected virtual void OpSetColorGrayStroking() { }
        protected virtual void OpSetColorGrayNonStroking() { }
        protected virtual void OpSetColorRGBStroking() { }
        protected virtual void OpSetColorRGBNonStroking() { }
        protected virtual void OpSetColorCMYKStroking() { }
        protected virtual void OpSetColorCMYKNonStroking() { }
        protected virtual void OpType3SetWidth(float wx, float wy) { }
        protected virtual void OpType3SetWidthAndBoundingBox(float wx, float wy,
            float llx, float lly, float urx, float ury) { }
        protected virtual void OpEndInlineImage(PdfInlineImage image) { }
        protected virtual void OpDrawShading(string name) { }
        protected virtual void OpDoXObject(string name) { }
        protected virtual void OpMarkedContentPoint(string role) { }
        /// <summary>
        /// dict and name are the two forms returned by TryPopPropertyList, passed on as-is.
        /// </summary>
        protected virtual void OpMarkedContentPoint2(string role, IPdfDictHolder? dict, string? name) { }
        protected virtual void OpBeginMarkedContent(string role) { }
        protected virtual void OpBeginMarkedContent2(string role, IPdfDictHolder? dict, string? name) { }
        protected virtual void OpEndMarkedContent() { }
        protected virtual void OpBeginCompatibilitySection() { }
        protected virtual void OpEndCompatibilitySection() { }

        /// <summary>
        /// Forwards to the enumerator, so this is whatever document the enumerator was created for.
        /// </summary>
        public PdfDocument Doc => m_Enumerator.Doc;

        /// <summary>
        /// Takes the base type so the static lambdas can call protected members on any processor
        /// instance passed in.
        /// </summary>
        protected delegate void OperatorDelegate(ContentStreamProcessorBase processor);
    }
}
