/*
 * Implements the PDF axial shading, a color gradient along the line from StartPoint to EndPoint.
 * It is either read from a dictionary with a four-number Coords entry, or built in code from RGB
 * colors and gradient stops, with a DeviceGray alpha variant. CreateRenderer turns the gradient
 * sampled by ParseRenderer into a Renderer. That Renderer's FillPath maps the axis into device
 * space and fills the clipped bounds with a linear gradient brush.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Drawing;
using System;
using System.Numerics;
using C1.Win.Document;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal class AxialShading : AxialRadialShadingBase
    {
        public PointF StartPoint;
        public PointF EndPoint;
        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>(AxialRadialShadingBase.s_KnownProps)
        {
            "Coords"
        };

        #region wrapper
        public AxialShading() { }
        /// <summary>
        /// Shadings built this way extend at both ends, so the colors at the axis ends continue
        /// beyond the axis.
        /// </summary>
        public AxialShading(PointF startPoint, PointF endPont, Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            ColorSpace = ColorSpace.DeviceRGB;
            StartPoint = startPoint;
            EndPoint = endPont;
            CreateFunctions(startColor, endColor, gradientStops);

            ExtendBeyoundEndingPoint = true;
            ExtendBeyoundStartingPoint = true;
        }
        #endregion wrapper

        public override ShadingType Type
        {
            get { return ShadingType.AxialShading; }
        }

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        internal override bool Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            if (!base.Read(doc, pdh, pso))
            {
                return false;
            }

            // Coords must be exactly x0 y0 x1 y1; a missing entry or any other length fails Read.
            if (!pdh.TryGetFloatArray("Coords", out float[] floats, false))
            {
                return false;
            }
            if (floats.Length != 4)
            {
                return false;
            }

            StartPoint = new PointF(floats[0], floats[1]);
            EndPoint = new PointF(floats[2], floats[3]);
            return true;
        }

        /// <summary>
        /// When the data fails the ParseRenderer checks, the base renderer is returned, which logs
        /// the shading as not implemented and paints nothing.
        /// </summary>
        internal override ShadingBase.Renderer CreateRenderer(PdfDocument doc)
        {
            if (!ParseRenderer(doc, out var gradientStops, out var startColor, out var endColor))
            {
                return base.CreateRenderer(doc);
            }
            // LastAlpha starts at 255, so the sampled stop colors stay as they are until a fill
            // alpha that rounds to something other than 255 is seen.
            return new Renderer()
            {
                Owner = this,
                LastAlpha = byte.MaxValue,
                GradientStops = gradientStops,
                StartColor = startColor,
                EndColor = endColor
            };
        }

        /// <summary>
        /// GetRenderer caches one instance per shading, so the stop colors rewritten for alpha and
        /// LastAlpha carry over from one fill to the next.
        /// </summary>
        private class Renderer : ShadingBase.Renderer
        {
            internal AxialShading Owner;
            internal byte LastAlpha;
            internal List<GradientStop> GradientStops;
            internal Color StartColor;
            internal Color EndColor;

            public override void FillPath(ContentStreamRenderer csr, PathEx path, Matrix3x2? patternMatrix)
            {
                // The current graphics transform is saved here and restored at the end, because
                // the fill itself is drawn under the identity transform.
                Matrix3x2 oldm = csr.Graphics.GetTransform();
                Matrix3x2 m = Matrix3x2.Multiply(csr.CurrentGraphicsState.Matrix, oldm);

                RectangleF bounds;
                PointF startPointT, endPointT;
                IClipRegion cr = null;
                if (path != null)
                {
                    // With a path, the clip is built under the combined matrix. The axis is mapped
                    // through the pattern matrix and the initial shading matrix rather than the
                    // current graphics state matrix.
                    csr.Graphics.SetTransform(m);
                    cr = csr.Graphics.CreateClipRegion(path);
                    csr.Graphics.PushClip(cr);
                    bounds = path.GetBounds(m);
                    var mp = Matrix3x2.Multiply(
                        Matrix3x2.Multiply(
                            patternMatrix ?? Matrix3x2.Identity,
                            csr.ShadingInitialMatrix), oldm);
                    startPointT = mp.Transform(Owner.StartPoint);
                    endPointT = mp.Transform(Owner.EndPoint);
                }
                else
                {
                    // Without a path, the axis uses the current matrix and the fill covers the
                    // whole current clip area.
                    startPointT = m.Transform(Owner.StartPoint);
                    endPointT = m.Transform(Owner.EndPoint);
                    bounds = csr.GetClipBounds();
                }
                // Bounds and axis points are already in device space at this point, so the
                // rectangle is filled under identity.
                csr.Graphics.SetTransform(Matrix3x2.Identity);

                // Stop colors are rewritten in place only when the fill alpha differs from the
                // last one applied. For example, a NonstrokeAlpha of 0.5 gives 127.5, which
                // Math.Round turns into 128.
                byte currentAlpha = (byte)Math.Round(255 * csr.CurrentGraphicsState.NonstrokeAlpha);
                if (LastAlpha != currentAlpha)
                {
                    LastAlpha = currentAlpha;
                    // Only extended end colors take the fill alpha; a non-extended end keeps the
                    // background color as it was decoded.
                    if (Owner.ExtendBeyoundStartingPoint)
                    {
                        StartColor = Color.FromArgb(currentAlpha, StartColor);
                    }
                    if (Owner.ExtendBeyoundEndingPoint)
                    {
                        EndColor = Color.FromArgb(currentAlpha, EndColor);
                    }
                    foreach (var gs in GradientStops)
                    {
                        gs.Color = Color.FromArgb(currentAlpha, gs.Color.FromC1Color()).ToC1Color();
                    }
                }

                // The brush takes points relative to the bounds. With bounds Left 100 and Width
                // 200, a start point at x 150 gives sp.X = 0.25.
                var sp = new PointF((startPointT.X - bounds.Left) / bounds.Width, (startPointT.Y - bounds.Top) / bounds.Height);
                var ep = new PointF((endPointT.X - bounds.Left) / bounds.Width, (endPointT.Y - bounds.Top) / bounds.Height);

                C1LinearBrush linearBrush = new C1LinearBrush();
                // Stops at offsets 0 and 1 carry the outer colors, and the sampled stops lie
                // between them.
                linearBrush.GradientStops.Add(new GradientStop(0, StartColor.ToC1Color()));
                foreach (var gs in GradientStops)
                {
                    linearBrush.GradientStops.Add(gs);
                }
                linearBrush.GradientStops.Add(new GradientStop(1, EndColor.ToC1Color()));
                linearBrush.StartPoint = sp.ToC1Point();
                linearBrush.EndPoint = ep.ToC1Point();
                csr.Graphics.FillRectangle(bounds, linearBrush);
                // The clip is popped and disposed only when one was pushed for a path, and this
                // happens before the saved transform is restored.
                if (path != null)
                {
                    csr.Graphics.PopClip(cr);
                    cr.Dispose();
                }
                csr.Graphics.SetTransform(oldm);
            }
        }

        /// <summary>
        /// Returns the box spanned by the two axis points; a horizontal axis gives zero height.
        /// </summary>
        public override RectangleF GetBounds()
        {
            RectangleF bounds = new RectangleF();
            bounds.X = Math.Min(StartPoint.X, EndPoint.X);
            bounds.Y = Math.Min(StartPoint.Y, EndPoint.Y);
            bounds.Width = Math.Max(StartPoint.X, EndPoint.X) - bounds.X;
            bounds.Height = Math.Max(StartPoint.Y, EndPoint.Y) - bounds.Y;
            return bounds;
        }

        /// <summary>
        /// Builds a DeviceGray shading whose single function carries the alpha of the given colors
        /// and stops, extended at both ends.
        /// </summary>
        public static AxialShading CreateAlphaShading(PointF startPoint, PointF endPont, Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            AxialShading s = new AxialShading()
            {
                ColorSpace = ColorSpace.DeviceGray,
                StartPoint = startPoint,
                EndPoint = endPont,
            };
            s.CreateAlphaFunctions(startColor, endColor, gradientStops);

            s.ExtendBeyoundEndingPoint = true;
            s.ExtendBeyoundStartingPoint = true;
            return s;
        }
    }
}
