/*
 * Evaluates a one-input stitching function that splits Domain into subdomains at Bounds and hands
 * each input to one child function. Read loads the child functions through Function.Parser,
 * together with the Bounds and Encode arrays. Create checks their counts and builds a calculator
 * for every child with the same outCount. Calculate finds the subdomain containing the input, maps
 * it linearly onto that child's Encode pair, evaluates the child, and clamps to Range when Range
 * is present. CreateGradientFunction builds such a function from sampled segments for a multi-stop
 * gradient.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Functions {
    class FunctionStitching : Function {
        class Calculator : ICalculator {
            FunctionStitching _owner;
            ICalculator[] _functions;
            /// <summary>
            /// This buffer is reused on every call to pass the single mapped input to the chosen
            /// child.
            /// </summary>
            float[] _in = new float[1];

            public static Calculator Create(FunctionStitching owner, int outCount) {
                if (owner.Domain == null || owner.Domain.Length != 2) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Domain."));
                    return null;
                }
                if (owner.Functions == null || owner.Functions.Count <= 0) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Functions."));
                    return null;
                }
                var n = owner.Functions.Count;
                // n children need n - 1 boundaries between them and one Encode pair each.
                if (owner.Bounds == null || owner.Bounds.Count != n - 1) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Bounds."));
                    return null;
                }
                if (owner.Encode == null || owner.Encode.Count != n * 2) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Encode."));
                    return null;
                }
                var functions = new ICalculator[n];
                for (int i = 0; i < n; i++) {
                    functions[i] = owner.Functions[i].GetCalculator(outCount);
                    // A child that cannot produce outCount outputs makes the whole function
                    // unusable. No extra log entry is added here.
                    if (functions[i] == null) {
                        return null;
                    }
                }
                return new Calculator() { _owner = owner, _functions = functions };
            }

            public void Calculate(float[] inValues, int inValuesOffset, float[] outValues, int outValuesOffset, int outCount) {
                float x = Math.Min(Math.Max(inValues[inValuesOffset], _owner.Domain[0]), _owner.Domain[1]);
                int i = 0;
                // Selects the first bound not below x, so a value equal to a bound belongs to the
                // lower subdomain. Example: Bounds {0.3, 0.6} and x 0.45 give i 1, the subdomain
                // 0.3..0.6, and Encode[2], Encode[3].
                for (; i < _owner.Bounds.Count && _owner.Bounds[i] < x; i++) { }

                float xi_1 = _owner.Domain[0];
                if (i > 0) {
                    xi_1 = _owner.Bounds[i - 1];
                }
                float xi = _owner.Domain[1];
                if (i < _owner.Bounds.Count) {
                    xi = _owner.Bounds[i];
                }
                var ei_1 = _owner.Encode[2 * i];
                var ei = _owner.Encode[2 * i + 1];

                // Maps x linearly into the child's Encode range; in the example, x 0.45 lands
                // halfway between Encode[2] and Encode[3]. A zero-width subdomain uses its lower
                // Encode value, which avoids dividing by zero.
                _in[0] = (xi_1 == xi) ? ei_1 : ei_1 + (x - xi_1) * (ei - ei_1) / (xi - xi_1);

                _functions[i].Calculate(_in, 0, outValues, outValuesOffset, outCount);
                // Range, when set, needs a min/max pair for each output, and it is applied after
                // the child's own clamping.
                if (_owner.Range != null) {
                    for (int j = 0; j < outCount; j++) {
                        outValues[j + outValuesOffset] = Math.Min(Math.Max(_owner.Range[j * 2], outValues[j + outValuesOffset]), _owner.Range[j * 2 + 1]);
                    }
                }
            }
        }

        IList<Function> _functions;
        IList<float> _bounds;
        IList<float> _encode;

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso) {
            base.Read(doc, pdh, pso);
            // Functions are kept only when the array is non-empty. Each entry is resolved through
            // the document with the function parser.
            if (pdh.TryGetArray("Functions", out var functions) && functions.Value.Count > 0) {
                _functions = new Function[functions.Value.Count];
                for (int i = 0; i < functions.Value.Count; i++) {
                    _functions[i] = functions.GetObject(doc, i, Function.Parser.Instance);
                }
            }
            pdh.TryGetFloatArray("Bounds", out var a);
            _bounds = a;
            pdh.TryGetFloatArray("Encode", out a);
            _encode = a;
        }
        private protected override ICalculator CreateCalculator(int outCount) {
            return Calculator.Create(this, outCount);
        }
        public override FunctionType GetFunctionType() {
            return FunctionType.Stitching;
        }
        /// <summary>
        /// k stop offsets give k + 1 sampled segments: start to the first stop color, each stop to
        /// the next, and the last stop to end. Example: offsets {0.5} and colors {128} give
        /// segments start..128 and 128..endColor, Bounds {0.5} and Encode {0, 1, 0, 1}, so input
        /// 0.25 maps to 0.5 in the first segment. At least one stop is required, and colors are
        /// indexed by offset position.
        /// </summary>
        internal static FunctionStitching CreateGradientFunction(byte startColor, byte endColor, IList<float> gradientStopOffsets, IList<byte> gradientStopColors) {
            var fs = new FunctionStitching();
            fs._functions = new FunctionSampled[gradientStopOffsets.Count + 1];
            fs._functions[0] = FunctionSampled.CreateGradientFunction(startColor, gradientStopColors[0]);
            for (int i = 1; i < gradientStopOffsets.Count; i++) {
                fs._functions[i] = FunctionSampled.CreateGradientFunction(gradientStopColors[i - 1], gradientStopColors[i]);
            }
            fs._functions[fs._functions.Count - 1] = FunctionSampled.CreateGradientFunction(gradientStopColors[gradientStopColors.Count - 1] , endColor);
            fs._bounds = new float[gradientStopOffsets.Count];
            for (int i = 0; i < fs._bounds.Count; i++) {
                fs._bounds[i] = gradientStopOffsets[i];
            }
            fs._encode = new float[(gradientStopOffsets.Count + 1) * 2];
            // Every segment takes its full 0..1 input, matching the Domain of
            // FunctionSampled.CreateGradientFunction.
            for (int i = 0; i < fs._encode.Count / 2; i++) {
                fs._encode[i * 2] = 0;
                fs._encode[i * 2 + 1] = 1;
            }
            fs.Domain = new float[] { 0, 1 };
            fs.Range = new float[] { 0, 1 };
            return fs;
        }

        public IList<Function> Functions {
            get { return _functions; }
            set { _functions = value; }
        }
        public IList<float> Bounds {
            get { return _bounds; }
            set { _bounds = value; }
        }
        public IList<float> Encode {
            get { return _encode; }
            set { _encode = value; }
        }
    }
}
