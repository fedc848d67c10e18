/*
 * Holds the state shared by axial and radial PDF shadings: the Domain range of the parameter t,
 * the two Extend flags and the color functions. Read fills these from a shading dictionary.
 * CreateFunctions and CreateAlphaFunctions build the functions from colors and gradient stops when
 * a shading is made in code. ParseRenderer validates this data and samples the functions through a
 * ColorCalculator at evenly spaced t values. It returns gradient stops plus outer start and end
 * colors that a renderer can feed to a gradient brush.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Linq;
using C1.Win.Document;

namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal abstract class AxialRadialShadingBase : ShadingBase
    {
        /// <summary>
        /// These defaults apply when Domain is absent or is not a two-number array, so t runs from
        /// 0 to 1.
        /// </summary>
        const float c_DefMinT = 0;
        const float c_DefMaxT = 1f;
        /// <summary>
        /// These defaults apply when Extend is absent or is not a two-element array, so no function
        /// color is painted beyond either end.
        /// </summary>
        const bool c_DefExtendBeyoundStartingPoint = false;
        const bool c_DefExtendBeyoundEndingPoint = false;

        /// <summary>
        /// Size of the domain.
        /// [0, 1]
        /// </summary>
        public float MinT;
        public float MaxT = 1f;

        // Extend
        public bool ExtendBeyoundStartingPoint;
        public bool ExtendBeyoundEndingPoint;

        /// <summary>
        /// This list must hold either one function that yields every color component or one
        /// function per component; ColorCalculator.Create rejects any other count.
        /// </summary>
        public readonly List<Function> Functions = new List<Function>();

        /// <summary>
        /// Copies the base key set and adds the keys this level's Read consumes, so the inherited
        /// Read does not also keep them as unknown entries.
        /// </summary>
        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>(ShadingBase.s_KnownProps)
        {
            "Function",
            "Domain",
            "Extend"
        };

        // Number of steps used to sample the gradient in ParseRenderer().
        const int c_GradientPointCount = 10;

        /// <summary>
        /// Evaluates the shading functions for the single input t held in In[0] and writes the
        /// color components into Out, which is sized to the color space.
        /// </summary>
        internal class ColorCalculator
        {
            public float[] In;
            public float[] Out;
            Function.ICalculator[] _calculators;

            public void Calculate()
            {
                // Each calculator fills an equal slice of Out. With one calculator and 3
                // components, l is 3 and it fills Out[0..2]. With three calculators, l is 1 and
                // calculator i fills Out[i].
                int l = Out.Length / _calculators.Length;
                for (int i = 0; i < _calculators.Length; i++)
                {
                    _calculators[i].Calculate(In, 0, Out, i, l);
                }
            }

            public static ColorCalculator Create(PdfDocument doc, AxialRadialShadingBase owner)
            {
                // If any function returns a null calculator, or the function count fits neither
                // layout, the result is null, and ParseRenderer reports the functions as invalid.
                int l = owner.Functions.Count;
                var calcs = new Function.ICalculator[l];
                if (l == 1)
                {
                    // a single function yields all color components
                    calcs[0] = owner.Functions[0].GetCalculator(owner.ColorSpace.ColorComponentCount);
                    if (calcs[0] == null)
                    {
                        return null;
                    }
                }
                else if (l == owner.ColorSpace.ColorComponentCount)
                {
                    // one function per color component
                    for (int i = 0; i < l; i++)
                    {
                        calcs[i] = owner.Functions[i].GetCalculator(1);
                        if (calcs[i] == null)
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }

                var cc = new ColorCalculator
                {
                    _calculators = calcs,
                    In = new float[1],
                    Out = new float[owner.ColorSpace.ColorComponentCount]
                };
                return cc;
            }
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

            // A missing Function entry fails Read; otherwise each element of the array is parsed
            // into its own Function.
            if (!pdh.TryGetRealValueArray("Function", out object[] funcs, true))
            {
                return false;
            }

            foreach (var o in funcs)
            {
                Functions.Add(Function.Parser.Instance.Parse<Function>(doc.Parser, o));
            }

            // Domain is used only when it holds exactly two numbers; otherwise the defaults are
            // written back, which also overwrites earlier values.
            if (pdh.TryGetFloatArray("Domain", out float[] floats, false) && floats.Length == 2)
            {
                MinT = floats[0];
                MaxT = floats[1];
            }
            else
            {
                MinT = c_DefMinT;
                MaxT = c_DefMaxT;
            }

            if (pdh.TryGetBoolArray("Extend", out bool[] bools, false) && bools.Length == 2)
            {
                ExtendBeyoundStartingPoint = bools[0];
                ExtendBeyoundEndingPoint = bools[1];
            }
            else
            {
                ExtendBeyoundStartingPoint = c_DefExtendBeyoundStartingPoint;
                ExtendBeyoundEndingPoint = c_DefExtendBeyoundEndingPoint;
            }
            return true;
        }

        /// <summary>
        /// Adds one function per RGB channel, which matches the one-function-per-component layout
        /// that ColorCalculator expects for DeviceRGB.
        /// </summary>
        internal void CreateFunctions(Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            if (gradientStops == null || gradientStops.Count <= 0)
            {
                // Without stops, each channel is a sampled ramp from the start color's channel
                // value to the end color's channel value.
                Functions.Add(FunctionSampled.CreateGradientFunction(startColor.R, endColor.R));
                Functions.Add(FunctionSampled.CreateGradientFunction(startColor.G, endColor.G));
                Functions.Add(FunctionSampled.CreateGradientFunction(startColor.B, endColor.B));
            }
            else
            {
                // Stops are sorted by offset so the bounds increase. The bounds array is shared by
                // all three channels, while the extrema array is refilled for each channel before
                // its function is built.
                var gs = gradientStops.OrderBy(i_ => i_.Offset).ToList();
                float[] boundsR = new float[gs.Count];
                byte[] extremaR = new byte[gs.Count];

                for (int i = 0; i < boundsR.Length; i++)
                {
                    boundsR[i] = (float)gs[i].Offset;
                    extremaR[i] = gs[i].Color.R;
                }
                Functions.Add(FunctionStitching.CreateGradientFunction(startColor.R, endColor.R, boundsR, extremaR));
                for (int i = 0; i < boundsR.Length; i++)
                {
                    extremaR[i] = gs[i].Color.G;
                }
                Functions.Add(FunctionStitching.CreateGradientFunction(startColor.G, endColor.G, boundsR, extremaR));
                for (int i = 0; i < boundsR.Length; i++)
                {
                    extremaR[i] = gs[i].Color.B;
                }
                Functions.Add(FunctionStitching.CreateGradientFunction(startColor.B, endColor.B, boundsR, extremaR));
            }
        }

        /// <summary>
        /// This is the single-channel version of CreateFunctions. It takes the alpha of the colors
        /// and stops, and its callers pair it with DeviceGray so that the alpha becomes the gray
        /// value.
        /// </summary>
        internal void CreateAlphaFunctions(Color startColor, Color endColor, IList<GradientStop> gradientStops)
        {
            if (gradientStops == null || gradientStops.Count <= 0)
            {
                Functions.Add(FunctionSampled.CreateGradientFunction(startColor.A, endColor.A));
            }
            else
            {
                var gs = gradientStops.OrderBy(i_ => i_.Offset).ToList();
                float[] boundsA = new float[gs.Count];
                byte[] extremaA = new byte[gs.Count];

                for (int i = 0; i < boundsA.Length; i++)
                {
                    boundsA[i] = (float)gs[i].Offset;
                    extremaA[i] = gs[i].Color.A;
                }
                Functions.Add(FunctionStitching.CreateGradientFunction(startColor.A, endColor.A, boundsA, extremaA));
            }
        }

        /// <summary>
        /// Evaluates the functions at t and decodes the components through ColorSpace; if reading
        /// or decoding fails, the result is Transparent.
        /// </summary>
        private Color GetGradientColor(PdfDocument doc, ColorCalculator cc, float t)
        {
            cc.In[0] = t;
            cc.Calculate();
            var cb = ColorSpace.ReadColor(new OperandStackWrapper<float>(doc, cc.Out), null);
            if (cb != null && cb.TryDecodeColor(255, out var c))
            {
                return c;
            }
            return Color.Transparent;
        }

        /// <summary>
        /// Returns false and logs an entry when the color space is missing, MinT exceeds MaxT,
        /// there are no functions, a function does not take exactly one input, or no calculator can
        /// be built. On failure, gradientStops is null and both colors are Empty.
        /// </summary>
        internal bool ParseRenderer(PdfDocument doc, out List<GradientStop> gradientStops, out Color startColor, out Color endColor)
        {
            gradientStops = null;
            startColor = Color.Empty;
            endColor = Color.Empty;
            if (ColorSpace == null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, "ColorSpace not specified."));
                return false;
            }
            if (MinT > MaxT)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, "Invalid MinT, MaxT."));
                return false;
            }
            if (Functions.Count <= 0 || Functions.FirstOrDefault(f_ => f_.InCount != 1) != null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, "Invalid Functions."));
                return false;
            }
            var cc = ColorCalculator.Create(doc, this);
            if (cc == null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryInvalidObjectContent(this, "Invalid Functions."));
                return false;
            }
            // The background only matters for an end that is not extended, where it becomes that
            // end's outer color; it stays Transparent when absent or not decodable.
            Color backColor = Color.Transparent;
            if (Background != null)
            {
                var cb = ColorSpace.ReadColor(new OperandStackWrapper<object>(doc, Background), null);
                if (cb != null && !cb.TryDecodeColor(255, out backColor))
                {
                    backColor = Color.Transparent;
                }
            }
            gradientStops = new List<GradientStop>();
            // Generate a gradient by function and pass the result to C1LinearBrush.
            float step = (MaxT - MinT) / c_GradientPointCount;
            // When extended, the color at MinT fills the area before the start. Otherwise the
            // outer color is the background, and a stop at offset 1e-6 pins the MinT color right
            // after the offset-0 stop, so the change to background is a sharp edge.
            if (ExtendBeyoundStartingPoint)
            {
                startColor = GetGradientColor(doc, cc, MinT);
            }
            else
            {
                startColor = backColor;
                gradientStops.Add(new GradientStop(GetGradientColor(doc, cc, MinT), 1e-6f));
            }
            for (int i = 1; i < c_GradientPointCount; i++)
            {
                float t = MinT + step * i;
                gradientStops.Add(new GradientStop(GetGradientColor(doc, cc, t), (float)i / c_GradientPointCount));
            }
            if (ExtendBeyoundEndingPoint)
            {
                endColor = GetGradientColor(doc, cc, MaxT);
            }
            else
            {
                endColor = backColor;
                // This mirrors the 1e-6 stop at the other end: the MaxT color sits just before
                // offset 1, where the renderer places EndColor.
                gradientStops.Add(new GradientStop(GetGradientColor(doc, cc, MaxT), 0.999999f));
            }
            return true;
        }
    }
}
