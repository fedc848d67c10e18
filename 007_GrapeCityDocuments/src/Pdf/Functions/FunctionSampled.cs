/*
 * Evaluates a sampled function whose outputs are stored as a grid of packed integer samples. Read
 * records Size, BitsPerSample, Order, Encode and Decode, and keeps the function's own stream as
 * the samples table. CreateCalculator then reads that table once, unpacks it into one uint per
 * sample, and resolves default Encode and Decode arrays. Calculate maps each input through Domain
 * and Encode to a grid position and blends the surrounding grid points with multilinear weights.
 * It then normalizes by the largest sample value, maps through Decode and clamps to Range.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Functions {
    class FunctionSampled : Function {
        const InterpolationOrder c_DefInterpolationOrder = InterpolationOrder.Linear;

        int[] _size;
        int _bitsPerSample;
        InterpolationOrder _interpolationOrder = c_DefInterpolationOrder;
        float[] _encode;
        float[] _decode;
        IPdfStreamProvider _samplesTable;

        class Calculator : ICalculator {
            FunctionSampled _owner;
            uint[] _sampleData;
            float[] _encode;
            float[] _decode;

            #region raw data readers
            /// <summary>
            /// Unpacks 1-, 2- or 4-bit samples, most significant bits first within each byte.
            /// Example with bps 2: mask is 0x03 and there are four samples per byte, so 0xB4 (10 11
            /// 01 00) yields 2, 3, 1, 0. data must be non-empty, and once it runs out the last byte
            /// keeps being reused.
            /// </summary>
            static void Decode124(byte[] data, uint[] sampleData, int bps) {
                byte mask = (byte)(0xff >> (8 - bps));
                int ss = 8 / bps;
                int j = ss - 1;
                int count = sampleData.Length;
                int sdi = 0;
                byte current = data[sdi];
                for (int i = 0; i < count; i++) {
                    sampleData[i] = (uint)((current >> j * bps) & mask);
                    j--;
                    if (j < 0) {
                        j = ss - 1;
                        sdi++;
                        if (sdi < data.Length) {
                            current = data[sdi];
                        }
                    }
                }
            }
            /// <summary>
            /// Copies one byte per sample. Create sizes sampleData so that it never exceeds
            /// data.Length for 8-bit samples.
            /// </summary>
            static void Decode8(byte[] data, uint[] sampleData) {
                for (int i = 0; i < sampleData.Length; i++) {
                    sampleData[i] = data[i];
                }
            }
            /// <summary>
            /// Combines byte pairs big-endian whatever the machine byte order, so 0x12, 0x34
            /// becomes 0x1234. count stops at whichever array ends first.
            /// </summary>
            static unsafe void Decode16(byte[] data, uint[] sampleData) {
                int count = Math.Min(sampleData.Length, data.Length / sizeof(ushort));
                fixed (byte* p = data) {
                    ushort* synPtr = (ushort*)p;
                    for (int i = 0; i < count; i++, synPtr++) {
                        sampleData[i] = (uint)((p[i * 2] << 8) | p[i * 2 + 1]);
                    }
                }
            }
            /// <summary>
            /// Works like Decode16, but with four big-endian bytes per sample.
            /// </summary>
            static unsafe void Decode32(byte[] data, uint[] sampleData) {
                int count = Math.Min(sampleData.Length, data.Length / sizeof(uint));
                fixed (byte* p = data) {
                    uint* synPtr = (uint*)p;
                    for (int i = 0; i < count; i++, synPtr++) {
                        sampleData[i] = ((uint)p[i * 4] << 24) | ((uint)p[i * 4 + 1] << 16) | ((uint)p[i * 4 + 2] << 8) | p[i * 4 + 3];
                    }
                }
            }
            #endregion

            /// <summary>
            /// Maps x linearly from [xmin, xmax] to [ymin, ymax]. Equal xmin and xmax make the
            /// float division give an infinite or NaN result rather than throw.
            /// </summary>
            private float Interpolate(float x, float xmin, float xmax, float ymin, float ymax) {
                return ymin + (x - xmin) * ((ymax - ymin) / (xmax - xmin));
            }

            public void Calculate(float[] inValues, int inValuesOffset, float[] outValues, int outValuesOffset, int outCount) {
                // m inputs give h = 2^m corners of the grid cell around the point. efp holds each
                // corner's weight, starting at 1, and efpi holds its sample index.
                int m = _owner.Domain.Length / 2;
                int n = outCount;
                int h = 1 << m;
                float[] efp = new float[h];
                uint[] efpi = new uint[h];
                for (int i = 0; i < h; i++) {
                    efp[i] = 1;
                }

                // e is the sample stride for the current dimension: n values per grid point,
                // multiplied by each earlier Size. g is the bit of a corner index that selects the
                // upper neighbour in this dimension.
                int e = n;
                int g = 1;

                for (int i = 0; i < m; i++) {
                    float d = _owner.Domain[i * 2];
                    float f = _owner.Domain[i * 2 + 1];
                    float x = Math.Min(Math.Max(inValues[i + inValuesOffset], d), f);
                    float ei = Interpolate(x, d, f, _encode[i * 2], _encode[i * 2 + 1]);
                    int size = _owner.Size[i];
                    ei = Math.Min(Math.Max(ei, 0), size - 1);
                    // Floor gives the lower neighbour, except at the top edge, where e0 is size -
                    // 2 so that e1 stays inside the grid. Example: Size 2 and ei 0.25 give e0 0,
                    // e1 1, ef 0.75 and ef1 0.25. ei 1 gives e0 0, ef 0 and ef1 1.
                    uint e0 = (ei < size - 1) ? (uint)Math.Floor(ei) : (uint)ei - 1u;
                    uint e1 = e0 + 1u;
                    float ef = e1 - ei;
                    float ef1 = ei - e0;

                    // These are the sample offsets of the two neighbours along this dimension,
                    // computed in long before narrowing to uint.
                    uint off0 = (uint)((long)e0 * e);
                    uint off1 = (uint)((long)off0 + e);

                    // Each corner multiplies in the weight of the neighbour its bit selects and
                    // adds that neighbour's offset. The result is the product weights of
                    // multilinear interpolation.
                    for (int j = 0; j < h; j++) {
                        if ((j & g) != 0) {
                            efp[j] *= ef1;
                            efpi[j] += off1;
                        } else {
                            efp[j] *= ef;
                            efpi[j] += off0;
                        }
                    }
                    e *= size;
                    g <<= 1;
                }
                // b scales raw samples to 0..1 by the largest value bps bits can hold. 1L keeps
                // the shift valid for 32-bit samples, where an int shift by 32 would wrap to a
                // shift by 0.
                float b = 1 / (float)((1L << _owner.BitsPerSample) - 1);
                for (int i = 0; i < n; i++) {
                    float r = 0;
                    for (int j = 0; j < h; j++) {
                        // Output i of a grid point sits i places after that point's base index.
                        var v = _sampleData[efpi[j] + (uint)i];
                        r += v * b * efp[j];
                    }
                    // For CreateGradientFunction's table {start, end} and input 0.5, both corners
                    // weigh 0.5, so r is (start + end) / 2 / 255. Decode then falls back to Range
                    // {0, 1}, which leaves r unchanged.
                    r = Interpolate(r, 0, 1, _decode[i * 2], _decode[i * 2 + 1]);
                    // Range is read here unconditionally, so it must hold a pair for each output.
                    outValues[outValuesOffset + i] = Math.Min(Math.Max(r, _owner.Range[i * 2]), _owner.Range[i * 2 + 1]);
                }
            }
            /// <summary>
            /// Returns null, logging the reason when ParserLog is set, whenever the table or
            /// parameters cannot produce outCount outputs.
            /// </summary>
            public static Calculator Create(FunctionSampled owner, int outCount) {
                int bps = owner._bitsPerSample;
                if (bps != 1 && bps != 2 && bps != 4 && bps != 8 && bps != 16 && bps != 32) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid BitsPerSample."));
                    return null;
                }
                if (owner._samplesTable == null) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Samples table not specified."));
                    return null;
                }
                byte[] data;
                using (var strm = owner._samplesTable.GetStream()) {
                    if (strm == null || strm.Length <= 0) {
                        var log = PdfDocument.ParserLog;
                        log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid samples table."));
                        return null;
                    }
                    // The whole stream is read into memory once, and samples are then unpacked
                    // from this copy.
                    data = new byte[strm.Length];
                    strm.Read(data, 0, data.Length);
                }
                var inCount = owner.InCount;
                int size = 1;
                for (int i = 0; i < inCount; i++) {
                    size *= owner._size[i];
                }
                // This is the number of values per grid point that the data can hold. Example: 8
                // bytes of 8-bit samples with Size {2} give 64 / 16 = 4. Because nSamples * size *
                // bps never exceeds the data's bit count, every decoder below stays within data.
                int nSamples = (int)((long)data.Length * 8 / ((long)size * bps));
                if (nSamples < outCount) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, 
                        string.Format("Function can not be used to calculate {0} output values.", outCount)));
                    return null;
                }

                uint[] sampleData = new uint[nSamples * size];
                switch (bps) {
                case 0x1:
                case 0x2:
                case 0x4:
                    Decode124(data, sampleData, bps);
                    break;
                case 0x8:
                    Decode8(data, sampleData);
                    break;
                case 0x10:
                    Decode16(data, sampleData);
                    break;
                case 0x20:
                    Decode32(data, sampleData);
                    break;
                }


                // The default Encode maps each input's Domain onto the full index range
                // 0..Size[i]-1.
                float[] encode = owner.Encode;
                if (encode == null || encode.Length == 0) {
                    encode = new float[inCount * 2];
                    for (int i = 0; i < inCount; i++) {
                        encode[i * 2] = 0;
                        encode[i * 2 + 1] = (owner.Size[i] - 1);
                    }
                }
                var decode = owner.Decode;
                // Decode falls back to Range here as well as in Read. This covers functions built
                // in code, such as CreateGradientFunction, which never run Read.
                if (decode == null || decode.Length == 0) {
                    decode = owner.Range;
                }
                if (decode == null) {
                    var log = PdfDocument.ParserLog;
                    log?.AddItem(new LogEntryInvalidObjectContent(owner, "Invalid Decode."));
                    return null;
                }

                return new Calculator() {
                    _owner = owner,
                    _sampleData = sampleData,
                    _encode = encode,
                    _decode = decode
                };
            }
        }

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso) {
            base.Read(doc, pdh, pso);
            pdh.TryGetIntArray("Size", out _size);
            // BitsPerSample defaults to 1 and Order to Linear when absent.
            _bitsPerSample = pdh.GetInt("BitsPerSample", 1);
            _interpolationOrder = (InterpolationOrder)pdh.GetInt("Order", (int)InterpolationOrder.Linear);
            pdh.TryGetFloatArray("Encode", out _encode);
            if (!pdh.TryGetFloatArray("Decode", out _decode)) {
                _decode = this.Range;
            }
            _samplesTable = pso;
        }
        private protected override ICalculator CreateCalculator(int outCount) {
            return Calculator.Create(this, outCount);
        }

        public override FunctionType GetFunctionType() {
            return FunctionType.Sampled;
        }
        /// <summary>
        /// Builds a one-input, one-output table with two 8-bit samples, so the output runs linearly
        /// from startColor/255 to endColor/255 as the input goes from 0 to 1.
        /// </summary>
        internal static FunctionSampled CreateGradientFunction(byte startColor, byte endColor) {
            var fs = new FunctionSampled();
            fs.SamplesTable = new PdfMemoryStreamProvider(new byte[] { startColor, endColor });
            fs.Domain = new float[]{0, 1};
            fs.Range = new float[] {0, 1};
            fs.Size = new int[] {2};
            fs.BitsPerSample = 8;
            fs.InterpolationOrder = InterpolationOrder.Linear;
            return fs;
        }

        public int[] Size {
            get { return _size; }
            set { _size = value; }
        }
        public int BitsPerSample {
            get { return _bitsPerSample; }
            set { _bitsPerSample = value; }
        }
        public InterpolationOrder InterpolationOrder {
            get { return _interpolationOrder; }
            set { _interpolationOrder = value; }
        }
        public float[] Encode {
            get { return _encode; }
            set { _encode = value; }
        }
        public float[] Decode {
            get { return _decode; }
            set { _decode = value; }
        }
        public IPdfStreamProvider SamplesTable {
            get { return _samplesTable; }
            set { _samplesTable = value; }
        }
    }
}
