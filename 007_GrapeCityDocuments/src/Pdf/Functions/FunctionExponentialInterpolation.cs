/*
 * Evaluates a one-input exponential interpolation function. Read loads C0, C1 and the exponent N,
 * and CreateCalculator validates them into a Calculator. The calculator clamps the input to
 * Domain, raises it to Exponent, and blends each output from C0 toward C1. It then clamps to Range
 * when Range is set. The C0 and C1 arrays are captured when the calculator is created, while
 * Domain, Range and Exponent are read from the owner on every call.
 */
using System;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Functions {
    class FunctionExponentialInterpolation : Function {
        /// <summary>
        /// These defaults stand in when C0 or C1 is null: a single output running from 0 to 1.
        /// </summary>
        static readonly float[] c_DefC0 = new float[] { 0 };
        static readonly float[] c_DefC1 = new float[] { 1 };

        float[] _c0;
        float[] _c1;
        float _exponent;

        class Calculator : ICalculator {
            FunctionExponentialInterpolation _owner;
            float[] _c0;
            float[] _c1;

            internal static Calculator Create(FunctionExponentialInterpolation owner, int outCount) {
                // Returns null and logs the reason when ParserLog is set. The caller treats null
                // as a function that cannot be evaluated.
                if (owner.Domain == null || owner.Domain.Length != 2) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Domain."));
                    return null;
                }
                var c0 = owner._c0 ?? c_DefC0;
                var c1 = owner._c1 ?? c_DefC1;

                // Both arrays must be non-empty and of equal length. Entries beyond outCount are
                // accepted but never read by Calculate.
                if (c0 == null || c0.Length == 0 || c1 == null || c1.Length == 0 || c0.Length != c1.Length) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid C0, C1."));
                    return null;
                }
                if (c0.Length < outCount) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, 
                        string.Format("Function can not be used to calculate {0} output values.", outCount)));
                    return null;
                }
                return new Calculator() { _owner = owner, _c0 = c0, _c1 = c1 };
            }
            public void Calculate(float[] inValues, int inValuesOffset, float[] outValues, int outValuesOffset, int outCount) {
                float minDom = _owner.Domain[0];
                float maxDom = _owner.Domain[1];

                float in0 = Math.Min(Math.Max(inValues[inValuesOffset], minDom), maxDom);
                // Example: C0 {0}, C1 {1}, N 2 and input 0.5 give 0.25. With Domain {0, 1}, an
                // input of 1.5 is first clamped to 1.
                in0 = (float)Math.Pow(in0, _owner.Exponent);

                for (int i = 0; i < outCount; i++) {
                    outValues[outValuesOffset + i] = _c0[i] + in0 * (_c1[i] - _c0[i]);
                }
                // Range, when present, must hold a min/max pair for each of the outCount outputs.
                if (_owner.Range != null) {
                    for (int i = 0; i < outCount; i++) {
                        outValues[i + outValuesOffset] = Math.Min(Math.Max(_owner.Range[i * 2],
                            outValues[i + outValuesOffset]), _owner.Range[i * 2 + 1]);
                    }
                }
            }
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso) {
            base.Read(doc, pdh, pso);
            // Create substitutes c_DefC0 or c_DefC1 for whichever of these fields is null.
            pdh.TryGetFloatArray("C0", out _c0);
            pdh.TryGetFloatArray("C1", out _c1);
            _exponent = pdh.GetFloat("N");
        }
        private protected override ICalculator CreateCalculator(int outCount) {
            return Calculator.Create(this, outCount);
        }
        public override FunctionType GetFunctionType() {
            return FunctionType.ExponentialInterpolation;
        }
        public float[] C0 {
            get { return _c0; }
            set { _c0 = value; }
        }
        public float[] C1 {
            get { return _c1; }
            set { _c1 = value; }
        }
        public float Exponent {
            get { return _exponent; }
            set { _exponent = value; }
        }
    }
}
