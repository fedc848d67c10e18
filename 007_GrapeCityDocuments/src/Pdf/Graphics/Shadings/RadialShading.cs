/*
 * Represents a PDF radial shading between two circles, each given by a center and a radius. Read
 * takes the six Coords numbers after the inherited domain, extend and function parsing. The
 * constructors build an RGB gradient, or a gray gradient carrying alpha, in code with both ends
 * extended. No renderer is defined here, so rendering falls back to the ShadingBase default.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document;

namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal class RadialShading : AxialRadialShadingBase
    {
        public PointF StartCircleCenter;
        public float StartCircleRadius;
        public PointF EndCircleCenter;
        public float EndCircleRadius;
        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>(AxialRadialShadingBase.s_KnownProps)
        {
            "Coords"
        };

        #region wrapper
        public RadialShading() { }
        /// <summary>
        /// ColorSpace is set to DeviceRGB, so the three per-channel functions from CreateFunctions
        /// match its component count.
        /// </summary>
        public RadialShading(PointF startCircleCenter, float startCircleRadius, PointF endCircleCenter, float endCircleRadius, Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            ColorSpace = ColorSpace.DeviceRGB;
            StartCircleCenter = startCircleCenter;
            StartCircleRadius = startCircleRadius;
            EndCircleCenter = endCircleCenter;
            EndCircleRadius = endCircleRadius;
            CreateFunctions(startColor, endColor, gradientStops);

            ExtendBeyoundEndingPoint = true;
            ExtendBeyoundStartingPoint = true;
        }
        #endregion wrapper

        public override ShadingType Type
        {
            get { return ShadingType.RadialShading; }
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

            if (!pdh.TryGetFloatArray("Coords", out float[] floats, false))
            {
                return false;
            }
            // Coords must be exactly x0 y0 r0 x1 y1 r1; any other length fails Read.
            if (floats.Length != 6)
            {
                return false;
            }

            StartCircleCenter = new PointF(floats[0], floats[1]);
            StartCircleRadius = floats[2];
            EndCircleCenter = new PointF(floats[3], floats[4]);
            EndCircleRadius = floats[5];
            return true;
        }

        /// <summary>
        /// The alpha of startColor, endColor and the stops becomes the gray value of a DeviceGray
        /// shading extended at both ends.
        /// </summary>
        public static RadialShading CreateAlphaShading(PointF startCircleCenter, float startCircleRadius, PointF endCircleCenter, float endCircleRadius, Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            RadialShading s = new RadialShading
            {
                ColorSpace = ColorSpace.DeviceGray,
                StartCircleCenter = startCircleCenter,
                StartCircleRadius = startCircleRadius,
                EndCircleCenter = endCircleCenter,
                EndCircleRadius = endCircleRadius,
            };
            s.CreateAlphaFunctions(startColor, endColor, gradientStops);

            s.ExtendBeyoundEndingPoint = true;
            s.ExtendBeyoundStartingPoint = true;
            return s;
        }
    }
}
