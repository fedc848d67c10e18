/*
 * Reads and draws a link annotation whose target is a destination or an action. Read loads the
 * action from A, the destination from Dest and the highlighting mode from H. Draw strokes the
 * border either as an underline along the rectangle's bottom edge or as the full rectangle
 * outline. The constructors start with a zero-width border, so a new link draws nothing until a
 * width is set. The Dest, Action and Highlighting setters store values without raising an
 * appearance-changed notification.
 */
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Util;

using System.Numerics;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Annotations
{
    class LinkAnnotation : AnnotationBase
    {
        /// <summary>
        /// A copy of the base key set plus A, Dest and H; GetKnownProps returns it.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(AnnotationBase.s_KnownProps) { "A", "Dest", "H" };

        internal const HighlightingMode c_DefHighlighting = HighlightingMode.Invert;

        private DestinationBase _dest;
        private ActionBase _action;
        private HighlightingMode _highlighting = c_DefHighlighting;

        public LinkAnnotation()
        {
            // A width of 0 makes Draw return before stroking anything.
            Border.mi_Width = 0f;
            Border.mi_Color = GetDefColor();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the border defaults are in place before Rect
        /// and the target are set.
        /// </summary>
        public LinkAnnotation(RectangleF rect, DestinationBase dest) : this()
        {
            Rect = rect;
            _dest = dest;
        }

        public LinkAnnotation(RectangleF rect, ActionBase action) : this()
        {
            Rect = rect;
            _action = action;
        }

        void OnBorderPropertyChanged(object sender, PropertyChangedEventArgs propertyName)
        {
            OnPropertyAffectingAppearanceChanged();
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            _action = pdh.GetObject<ActionBase, ActionBase, IPdfDictHolder>(doc, "A", ActionBase.Parser.Instance);
            _dest = pdh.GetObject<DestinationBase, DestinationBase, object>(doc, "Dest", DestinationBase.Parser.Instance);
            // H falls back to Invert when absent.
            _highlighting = ReadHighlightingMode(pdh, "H", HighlightingMode.Invert);
        }

        internal override string GetPdfType()
        {
            return "Link";
        }

        internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
        {
            var borderStyle = Border.Style;
            // Exits early when the style is None, the border color is not visible, or the width is
            // not positive.
            if (borderStyle == BorderStyle.None || !Border.mi_Color.IsVisible() || Border.mi_Width <= 0)
            {
                return;
            }

            var rect = Rect;
            // Corners are mapped through m one by one instead of being set as the graphics
            // transform, so m does not scale the stroke width.
            if (borderStyle == BorderStyle.Underline)
            {
                using (var path = graphics.CreatePath())
                {
                    path.BeginFigure(m.Transform(rect.Left, rect.Bottom));
                    path.AddLine(m.Transform(rect.Right, rect.Bottom));
                    path.EndFigure(FigureEnd.Open);
                    graphics.DrawPath(path, Border.mi_Color, Border.mi_Width, GrapeCity.Documents.Drawing.DashStyle.Solid);
                }
            }
            else
            {
                using (var path = graphics.CreatePath())
                {
                    path.BeginFigure(m.Transform(rect.Left, rect.Top));
                    path.AddLine(m.Transform(rect.Right, rect.Top));
                    path.AddLine(m.Transform(rect.Right, rect.Bottom));
                    path.AddLine(m.Transform(rect.Left, rect.Bottom));
                    path.EndFigure(FigureEnd.Closed);
                    // Only Dashed uses the border's dash pattern; every other style is drawn
                    // solid.
                    if (borderStyle == BorderStyle.Dashed)
                    {
                        graphics.DrawPath(path, Border.mi_Color, Border.mi_Width, PdfUtil.FromPdfDashPattern(Border.mi_DashPattern, Border.mi_Width));
                    }
                    else
                    {
                        graphics.DrawPath(path, Border.mi_Color, Border.mi_Width, GrapeCity.Documents.Drawing.DashStyle.Solid);
                    }
                }
            }
        }

        public DestinationBase Dest
        {
            get => _dest;
            set
            {
                if (_dest == value)
                {
                    return;
                }
                _dest = value;
            }
        }
        public ActionBase Action
        {
            get => _action;
            set
            {
                if (_action == value)
                {
                    return;
                }
                _action = value;
            }
        }

        public HighlightingMode Highlighting
        {
            get => _highlighting;
            set
            {
                if (_highlighting == value)
                {
                    return;
                }
                _highlighting = value;
            }
        }

        /// <summary>
        /// Redeclared with new to expose the base Border publicly.
        /// </summary>
        public new Border Border
        {
            get => base.Border;
            set => base.Border = value;
        }
    }
}
