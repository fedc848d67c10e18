/*
 * Reads and draws a line annotation: a main line with optional ending figures, optional leader
 * lines at both ends and an optional caption. Read loads the endpoints, ending styles, ending fill
 * color, leader-line sizes, caption position and caption offsets from the dictionary. The public
 * setters write the same fields and raise the appearance-changed notification only when a value
 * changes. Draw rotates and translates the graphics so the line lies on the x axis, centred at the
 * origin, and computes every point in that frame. It then clips out the caption box and strokes
 * the line, the leader lines and, for an offset caption, a connector.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Util;
using C1.Win.Interop;
using System.Numerics;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Annotations
{
    class LineAnnotation : MarkupAnnotation
    {
        /// <summary>
        /// Fill used for the ending figures when IC is absent.
        /// </summary>
        internal static readonly Color c_DefLineEndingsFillColor = Color.Transparent;

        internal const float c_DefLineWidth = 1f;
        internal const LineEndingStyle c_DefLineStartStyle = LineEndingStyle.None;
        internal const LineEndingStyle c_DefLineEndStyle = LineEndingStyle.None;

        /// <summary>
        /// Point size of the Helvetica caption drawn in Draw.
        /// </summary>
        internal const float c_FontSize = 8;

        /// <summary>
        /// A copy of the markup key set plus the line-specific keys; GetKnownProps returns it.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(MarkupAnnotation.s_KnownProps) { "L", "LE", "IC", "LL", "LLE", "LLO", "Cap", "CP", "CO" };

        private PointF _start;
        private PointF _end;
        private LineEndingStyle _lineStartStyle;
        private LineEndingStyle _lineEndStyle;

        private Color _lineEndingsFillColor = c_DefLineEndingsFillColor;

        /// <summary>
        /// This value is signed. Zero means no leader lines, and the sign decides the direction in
        /// which the leader points are stepped.
        /// </summary>
        private float _leaderLinesLength;

        private float _leaderLinesExtension;

        private float _leaderLinesOffset;

        private LineAnnotationTextPosition _textPosition;

        private float _horizontalTextOffset;
        private float _verticalTextOffset;

        public LineAnnotation()
        {
            // A new line starts with a black stroke color, while GetDefColor reports Transparent.
            m_Color = Color.Black;
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        internal override void UpdateCoords()
        {
            base.UpdateCoords();
            _start = Convert(_start);
            _end = Convert(_end);
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // L must hold exactly four numbers (x1 y1 x2 y2); otherwise the endpoints keep their
            // current values.
            if (pdh.TryGetFloatArray("L", out var lines, false) && lines.Length == 4)
            {
                _start = new PointF(lines[0], lines[1]);
                _end = new PointF(lines[2], lines[3]);
            }

            // LE must hold exactly two names. Enum.TryParse sets the field to the enum's default
            // value when a name matches no member.
            if (pdh.TryGetNameArray("LE", out var le, false) && le.Length == 2)
            {
                Enum.TryParse(le[0], out _lineStartStyle);
                Enum.TryParse(le[1], out _lineEndStyle);
            }
            _lineEndingsFillColor = pdh.GetColor("IC", c_DefLineEndingsFillColor);

            // Values from the file are stored without the non-negative checks that the property
            // setters apply.
            _leaderLinesLength = pdh.GetFloat("LL", 0);
            _leaderLinesExtension= pdh.GetFloat("LLE", 0);
            _leaderLinesOffset = pdh.GetFloat("LLO", 0);

            _textPosition = pdh.GetEnum("CP", LineAnnotationTextPosition.None);

            // CO must hold exactly two numbers: the horizontal offset, then the vertical offset.
            if(pdh.TryGetFloatArray("CO", out var offsets, false) && offsets.Length == 2)
            {
                _horizontalTextOffset = offsets[0];
                _verticalTextOffset = offsets[1];
            }
        }

        internal override string GetPdfType()
        {
            return "Line";
        }

        private protected override Color GetDefColor()
        {
            return Color.Transparent;
        }

        internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
        {
            var tranOld = graphics.Transform;

            // The bounding box of the two endpoints gives the line's midpoint and, through its
            // diagonal, the line's length.
            var origRect = PdfUtil.GetEnclosingRectangle(new []{ _start, _end});

            var center = new PointF(origRect.X + origRect.Width / 2, origRect.Y + origRect.Height / 2);

            // Rotating by the line's angle and then translating to the midpoint maps the local x
            // axis onto the line. All later points can therefore be built as if the line were
            // horizontal and centred at the origin.
            var tranLineCenterToZero = Matrix3x2.CreateRotation((float)Math.Atan2(_end.Y - _start.Y, _end.X - _start.X));

            var tranC1ToZero = Matrix3x2.CreateTranslation(center.X, center.Y);

            graphics.SetTransform(Matrix3x2.Multiply(Matrix3x2.Multiply(tranLineCenterToZero, tranC1ToZero), m));

            // This is half the line length, because the box diagonal equals the distance between
            // the endpoints. For (0,0) to (30,40) the box is 30 by 40 and the diagonal is 50, so
            // the local line runs from (-25,0) to (25,0).
            var baseLength = (float)Math.Sqrt(origRect.Width * origRect.Width + origRect.Height * origRect.Height) / 2;

            var baseStart = new PointF(-baseLength, 0);
            var baseEnd = new PointF(baseLength, 0);

            var strokeColor = PdfUtil.GetColor(Opacity, Color);
            var interiorColor = PdfUtil.GetColor(Opacity, _lineEndingsFillColor);

            var blackColor = PdfUtil.GetColor(Opacity, Color.Black);

            var lineWidth = LineWidth;
            var figureSize = GcGraphicsExt.LineEndingRenderer.GetFigureSize(lineWidth);

            // x1/x2 are the leader starts, offset from the endpoints. xep/xe2p are where the main
            // line attaches. xe/xe2 are the leader tips after the extension.
            PointF l, x1p, x1, xep, xe;
            PointF r, x2p, x2, xe2p, xe2;

            // adjY moves toward negative y by the leader overhang or the ending-figure size. A
            // caption too wide for the line is placed beyond it.
            var adjY = baseStart.Y;

            if (_leaderLinesLength == 0)
            {
                // Without leader lines, every point collapses onto the two endpoints, and only
                // ending figures move adjY.
                x1p = x1 = xep = l = baseStart;
                xe2p = xe2 = xe = x2 = x2p = r = baseEnd;

                //Adjust rect height of line annoatation with raruned leader by line endings
                if (_lineStartStyle != LineEndingStyle.None || _lineEndStyle != LineEndingStyle.None)
                {
                    adjY -= figureSize;
                }
            }
            else
            {
                // Example with LL 10, LLO 2 and LLE 3 (sign 1): the leader starts at y -2, the
                // main line sits at y -12 and the tips reach y -15.
                var sign = Math.Sign(_leaderLinesLength);
                x1p = l = baseStart;
                x2p = r = baseEnd;
                x1 = new PointF(x1p.X, x1p.Y - sign * _leaderLinesOffset);
                x2 = new PointF(x2p.X, x2p.Y - sign * _leaderLinesOffset);
                xep = new PointF(x1.X, x1.Y - sign * _leaderLinesLength);
                xe2p = new PointF(x2.X, x2.Y - sign * _leaderLinesLength);
                xe = new PointF(xep.X, xep.Y - sign * _leaderLinesExtension);
                xe2 = new PointF(xe2p.X, xe2p.Y - sign * _leaderLinesExtension);

                float downHeight;
                if (sign < 0)
                {
                    downHeight = xep.Y - x1.Y;
                }
                else
                {
                    // For a positive length this is the extension past the main line: 3 in the
                    // example above.
                    downHeight = xep.Y - xe.Y;
                }

                //Adjust rect height of line annoatation with raruned leader by line endings
                if (_lineStartStyle != LineEndingStyle.None || _lineEndStyle != LineEndingStyle.None)
                {
                    // The larger of the leader overhang and the ending-figure size decides how far
                    // adjY moves.
                    adjY -= Math.Max(downHeight, figureSize);
                }
                else
                {
                    adjY -= downHeight;
                }
            }

            PathEx clipPath = null;

            RectangleF rectText = RectangleF.Empty;

            // A caption is drawn only when Contents is non-empty and its position is not None.
            if (!string.IsNullOrEmpty(Contents) && _textPosition != LineAnnotationTextPosition.None)
            {
                var textLayout = graphics.TextLayout;
                textLayout.Reset();

                var tfProp = new C1TextFormat2
                {
                    Font = StandardFonts.Helvetica,
                    FontSize = c_FontSize,
                    ForeColor = blackColor.ToC1Color()
                };

                // Word wrap is off, so the caption stays on one line and its measured width can be
                // compared with the space on the line.
                textLayout.WordWrap = false;
                textLayout.AddText(Contents, tfProp);
                textLayout.MeasureLayout();

                var textWidth = (float)textLayout.Width;
                var textHeight = (float)textLayout.Height;

                // Space left for text along the main line: the span between the leader ends, minus
                // the line width and one figure size for each ending present.
                var leaderLineLength = Math.Abs(xe2.X - xep.X) - LineWidth;
                if (_lineEndStyle != LineEndingStyle.None)
                {
                    leaderLineLength -= figureSize;
                }
                if (_lineStartStyle != LineEndingStyle.None)
                {
                    leaderLineLength -= figureSize;
                }

                // The caption starts horizontally centred on the line midpoint at x 0.
                var locCaptionOrigin = new PointF(-textWidth / 2, 0);

                // If the text fits, Inline centres it vertically on the main line and Top puts it
                // above the line with a gap of one line width. If it does not fit, it goes beyond
                // adjY whatever the position.
                if (textWidth < leaderLineLength)
                {
                    switch (_textPosition)
                    {
                        case LineAnnotationTextPosition.Inline:
                            locCaptionOrigin.Y = xep.Y - textHeight / 2;
                            break;
                        case LineAnnotationTextPosition.Top:
                            locCaptionOrigin.Y = xep.Y - textHeight - lineWidth;
                            break;
                    }
                }
                else
                {
                    locCaptionOrigin.Y = adjY - textHeight;
                }

                // The horizontal offset adds to x and the vertical offset subtracts from y. A
                // negative vertical offset also adds one text height.
                locCaptionOrigin.X += _horizontalTextOffset;
                locCaptionOrigin.Y -= _verticalTextOffset;

                if (_verticalTextOffset < 0)
                {
                    locCaptionOrigin.Y += textHeight;
                }

                graphics.DrawTextLayout(textLayout, locCaptionOrigin);

                // The caption box is kept in the same rotated frame, for the clip and for the
                // connector.
                rectText = new RectangleF(locCaptionOrigin.X, locCaptionOrigin.Y, textWidth, textHeight);

                // Grows the caption box to take in every leader point, then pads it by one figure
                // size so the ending figures stay inside.
                var enclosingRect = rectText;
                PdfUtil.CheckPointInsideRect(ref enclosingRect, xe);
                PdfUtil.CheckPointInsideRect(ref enclosingRect, xep);
                PdfUtil.CheckPointInsideRect(ref enclosingRect, x1);
                PdfUtil.CheckPointInsideRect(ref enclosingRect, xe2);
                PdfUtil.CheckPointInsideRect(ref enclosingRect, xe2p);
                PdfUtil.CheckPointInsideRect(ref enclosingRect, x2);

                enclosingRect.Inflate(figureSize, figureSize);

                clipPath = graphics.CreatePath();
                clipPath.AddRect(enclosingRect, FigureEnd.Closed);
                clipPath.AddRect(rectText, FigureEnd.Closed);
                // Under the alternate (even-odd) rule, the clip covers the area inside the outer
                // box but outside the caption box. Strokes drawn afterwards therefore do not cross
                // the caption.
                clipPath.SetFillMode(FillMode.Alternate);
                clipPath.Close();
            }

            IClipRegion clip = null;
            if (clipPath != null)
            {
                clip = graphics.CreateClipRegion(clipPath);
                graphics.PushClip(clip);
            }

            var dp = PdfUtil.FromPdfDashPattern(LineDashPattern, lineWidth);
            // The main line runs between the leader ends xep and xe2p, not between the stored start
            // and end points.
            graphics.DrawPdfLine(new[] { xep, xe2p }, lineWidth, strokeColor, dp, _lineStartStyle, _lineEndStyle, interiorColor);

            if (_leaderLinesLength != 0)
            {
                // Each leader line runs from its offset start to its tip, past the point where the
                // main line attaches.
                graphics.DrawLine(x1, xe, strokeColor, lineWidth, dp);
                graphics.DrawLine(x2, xe2, strokeColor, lineWidth, dp);
            }

            //connect the line end to the offset of the text in the middle of text
            if (!rectText.IsEmpty)
            {
                // The connector is drawn only when the caption was moved by an offset.
                if (_horizontalTextOffset != 0 || _verticalTextOffset != 0)
                {
                    var offsettingY = 0.0f;
                    var offsettingX = 0.0f;

                    // The connector starts at the main line's midpoint.
                    PointF end = new PointF();
                    end.X = 0;
                    end.Y = xep.Y;

                    // Example: caption top 10, height 8, left 5, and the connector start at (0,0).
                    // Then offsettingY is 10 + 4 = 14 and offsettingX is 5, giving (0,0) to (0,14)
                    // to (5,14), which meets the left edge at mid-height. If the start's x lies
                    // within the caption, the path stops at the near edge instead.
                    if (end.Y < rectText.Top)
                    {
                        offsettingY = rectText.Top - end.Y + rectText.Height / 2;

                        if (end.X < rectText.Left)
                        {
                            offsettingX = rectText.Left - end.X;
                        }

                        else if (end.X > rectText.Right)
                        {
                            offsettingX = rectText.Right - end.X;
                        }

                        else
                        {
                            offsettingY = rectText.Top - end.Y;
                        }
                    }
                    else if (end.Y > rectText.Bottom)
                    {
                        offsettingY = rectText.Bottom - end.Y - rectText.Height / 2;

                        if (end.X < rectText.Left)
                        {
                            offsettingX = rectText.Left - end.X;
                        }

                        else if (end.X > rectText.Right)
                        {
                            offsettingX = rectText.Right - end.X;
                        }

                        else
                        {
                            offsettingY = rectText.Bottom - end.Y;
                        }
                    }

                    // If the midpoint lies within the caption's vertical span, offsettingY stays 0
                    // and no connector is drawn.
                    if (offsettingY != 0)
                    {
                        using (var path = graphics.CreatePath())
                        {
                            path.BeginFigure(end);
                            path.AddLine(new PointF(end.X, end.Y + offsettingY));

                            if (offsettingX != 0)
                            {
                                path.AddLine(new PointF(end.X + offsettingX, end.Y + offsettingY));
                            }

                            path.EndFigure(FigureEnd.Open);
                            path.Close();
                            graphics.DrawPath(path, strokeColor, lineWidth, dp);
                        }
                    }
                }
            }

            // The clip is popped before its region and path are disposed. clipPath is non-null
            // whenever clip is.
            if (clip != null)
            {
                graphics.PopClip(clip);
                clip.Dispose();
                clipPath.Dispose();
            }
            // Restores the transform saved at the start of Draw.
            graphics.Transform = tranOld;
        }

        public PointF Start
        {
            get => _start;
            // Each setter below returns early on an equal value, so the appearance-changed
            // notification fires only on a real change.
            set
            {
                if (_start == value)
                {
                    return;
                }
                _start = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public PointF End
        {
            get => _end;
            set
            {
                if (_end == value)
                {
                    return;
                }
                _end = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float LineWidth
        {
            get => Border.Width;
            set => Border.Width = value;
        }

        public float[] LineDashPattern
        {
            get => Border.DashPattern;
            set
            {
                Border.DashPattern = value;
                // A null or empty pattern makes the border solid; any other pattern makes it
                // dashed.
                Border.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
            }

        }

        public LineEndingStyle LineStartStyle
        {
            get => _lineStartStyle;
            set
            {
                if (_lineStartStyle == value)
                {
                    return;
                }
                _lineStartStyle = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public LineEndingStyle LineEndStyle
        {
            get => _lineEndStyle;
            set
            {
                if (_lineEndStyle == value)
                {
                    return;
                }
                _lineEndStyle = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public Color LineEndingsFillColor
        {
            get => _lineEndingsFillColor;
            set
            {
                if (_lineEndingsFillColor == value)
                {
                    return;
                }

                _lineEndingsFillColor = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float LeaderLinesLength
        {
            get => _leaderLinesLength;
            // Negative values are accepted; they flip the sign used when stepping the leader
            // points.
            set
            {
                if (_leaderLinesLength == value)
                {
                    return;
                }
                _leaderLinesLength = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float LeaderLinesExtension
        {
            get => _leaderLinesExtension;
            set
            {
                if (_leaderLinesExtension == value)
                {
                    return;
                }
                // The equality test runs first, so the check applies only to new values.
                if(value < 0)
                {
                    throw new ArgumentException(Localization.Strings.CanNotBeNegative);
                }
                _leaderLinesExtension = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float LeaderLineOffset
        {
            get => _leaderLinesOffset;
            set
            {
                if (_leaderLinesOffset == value)
                {
                    return;
                }
                if (value < 0)
                {
                    throw new ArgumentException(Localization.Strings.CanNotBeNegative);
                }
                _leaderLinesOffset = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public LineAnnotationTextPosition TextPosition
        {
            get => _textPosition;
            set
            {
                if (_textPosition == value)
                {
                    return;
                }
                _textPosition = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float HorizontalTextOffset
        {
            get => _horizontalTextOffset;
            set
            {
                if (_horizontalTextOffset == value)
                {
                    return;
                }
                _horizontalTextOffset = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }

        public float VerticalTextOffset
        {
            get => _verticalTextOffset;
            set
            {
                if (_verticalTextOffset == value)
                {
                    return;
                }
                _verticalTextOffset = value;
                OnPropertyAffectingAppearanceChanged();
            }
        }
    }
}
