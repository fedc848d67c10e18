/*
 * Handles the Indexed colour space. Read takes the base space, the highest index HiVal and the
 * lookup table, which comes from a string or a stream. The first decode builds and caches an ARGB
 * palette by running each entry's bytes through the base space. Both decode overloads and Color
 * then clamp an index to 0..HiVal and combine the cached RGB with the caller's alpha. A palette
 * that fails to build is cached as null, so each later decode logs a warning and fails.
 */
#region Using directives

using System;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

#endregion Using directives

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal class Indexed : SpecialColorSpaceEx
    {
        /// <summary>
        /// Set as soon as building starts, even if it then fails, so BuildColorTable runs at most
        /// once per instance.
        /// </summary>
        bool _colorTableParsed;
        /// <summary>
        /// HiVal + 1 packed colours, or null when the data is invalid.
        /// </summary>
        uint[] _colorTable;

        #region Object model

        public ColorSpace Base;
        public int HiVal;
        /// <summary>
        /// Raw palette bytes, with baseComponentCount consecutive bytes per entry.
        /// </summary>
        public byte[] Table;

        #endregion Object model

        #region Parsing

        /// <summary>
        /// Requires exactly four elements. Base is stored as resolved; the table may be an inline
        /// string or a stream whose bytes are copied out.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (pah.Value.Count != 4)
                return false;

            Base = pah.GetObject<ColorSpace, ColorSpace, object>(doc, 1, ColorSpace.Parser.Instance);
            if (!pah.TryGetInt(2, out HiVal))
                return false;

            object tableValue;
            if (!pah.TryGetRealValue(3, out tableValue))
                return false;

            PdfString tableString = tableValue as PdfString;
            if (tableString != null)
            {
                Table = tableString.ToArray();
            }
            else
            {
                PdfStreamObject tableStream = tableValue as PdfStreamObject;
                if (tableStream == null)
                    return false;

                using (PdfMemoryStream stream = tableStream.GetStream())
                {
                    Table = stream.ToArray();
                }
            }
            return true;
        }

        #endregion Parsing

        #region Color calculation

        /// <summary>
        /// Each of the HiVal + 1 entries takes baseComponentCount consecutive bytes, decoded with
        /// Dmin 0 and factor 1/255 so that byte 255 maps to 1.0. For example, an RGB base with
        /// HiVal 1 reads 6 bytes. If the base cannot decode any one entry, the whole palette is
        /// discarded.
        /// </summary>
        uint[] BuildColorTable()
        {
            if (Table == null || Base == null)
                return null;

            int baseComponentCount = Base.ColorComponentCount;

            // The long arithmetic keeps the size check from overflowing. A table shorter than
            // required invalidates the palette, while extra bytes are ignored.
            if (baseComponentCount <= 0 || HiVal < 0 || (long)baseComponentCount * ((long)HiVal + 1) > Table.Length)
                return null;

            int[] components = new int[baseComponentCount];
            ColorComponentDecode[] decode = new ColorComponentDecode[baseComponentCount];
            for (int component = 0; component < baseComponentCount; component++)
            {
                decode[component] = new ColorComponentDecode()
                {
                    Dmin = 0,
                    Koef = 1.0f / 255
                };
            }

            int tableOffset = 0;
            uint[] result = new uint[HiVal + 1];
            for (int k = 0; k <= HiVal; k++)
            {
                uint color;
                for (int i = 0; i < baseComponentCount; i++)
                {
                    components[i] = Table[tableOffset];
                    ++tableOffset;
                }

                // Decoded with alpha 255; the real alpha is applied at lookup time, where this
                // byte is masked off.
                if (!Base.TryDecodeColor(components, decode, null, 255, out color))
                    return null;

                result[k] = color;
            }

            return result;
        }

        #endregion Color calculation

        #region ColorSpace impl

        /// <summary>
        /// The default colour is index 0, the first palette entry.
        /// </summary>
        internal override ColorSpace.ColorBase GetDefaultColor()
        {
            return new Color(this, 0);
        }


        internal override ColorSpace.ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            int index;
            if (stack.TryPopInt(out index))
                return new Color(this, index);

            return null;
        }

        /// <summary>
        /// Samples are used as raw indices, so the range spans every code of the bit depth; e.g. 8
        /// bits gives [0 255].
        /// </summary>
        internal override float[] GetDefaultDecode(int bitsPerComponent)
        {
            return new float[] { 0, (1 << bitsPerComponent) - 1 };
        }

        /// <summary>
        /// The float is truncated toward zero and then clamped, so 2.9 picks entry 2, and negative
        /// or too-large values pick the first or last entry.
        /// </summary>
        internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
        {
            uint[] colorTable = GetColorTable();
            if (colorTable == null)
            {
                PdfDocument.ParserLog?.AddItem(
                    new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_IndexedColorSpaceHasInvalidData)
                );
                color = 0;
                return false;
            }

            int index = (int)colorComponents[0];
            index = Math.Min(HiVal, Math.Max(0, index));

            color = ((uint)alpha) << 24 | (colorTable[index] & 0x00FFFFFF);
            return true;
        }

        internal override bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[] matte, byte alpha, out uint color)
        {
            uint[] colorTable = GetColorTable();
            if (colorTable == null)
            {
                PdfDocument.ParserLog?.AddItem(
                    new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_IndexedColorSpaceHasInvalidData)
                );
                color = 0;
                return false;
            }

            // Dmin + sample * Koef maps the raw sample through the image decode array; the result
            // is rounded to the nearest index and then clamped.
            int index = (int)Math.Round((float)(decode[0].Dmin + colorComponents[0] * decode[0].Koef));
            index = Math.Min(HiVal, Math.Max(0, index));

            color = ((uint)alpha) << 24 | (colorTable[index] & 0x00FFFFFF);
            return true;
        }

        /// <summary>
        /// Lazy accessor shared by both decode overloads and by Color, so all of them see the same
        /// cached palette.
        /// </summary>
        internal uint[] GetColorTable()
        {
            if (!_colorTableParsed)
            {
                _colorTableParsed = true;
                _colorTable = BuildColorTable();
            }
            return _colorTable;
        }

        #endregion ColorSpace impl

        #region ColorSpaceEx

        internal override int ColorComponentCount
        {
            get { return 1; }
        }

        #endregion ColorSpaceEx

        #region Color and ColorBase

        /// <summary>
        /// A colour given by palette index. The index is kept as given and is clamped only when
        /// decoded.
        /// </summary>
        public class Color : ColorSpace.ColorBase
        {
            protected readonly Indexed m_ColorSpace;
            public readonly int Index;

            public Color(Indexed colorSpace, int index)
            {
                this.m_ColorSpace = colorSpace;
                this.Index = index;
            }

            #region Public methods

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                this.WriteWithColorSpace(w, rd, stroke, this.m_ColorSpace);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                w.Write(Index);
            }

            public override string ToString()
            {
                return $"Indexed [{this.Index}]";
            }

            #endregion public methods

            #region Equality methods

            public override bool Equals(object obj)
            {
                Color another = obj as Color;
                return another != null && this.m_ColorSpace == another.m_ColorSpace && Index == another.Index;
            }

            public override int GetHashCode()
            {
                return Index ^ m_ColorSpace.GetHashCode();
            }

            #endregion Equality methods

            #region ColorBase impl

            /// <summary>
            /// Uses the same clamp and alpha merge as the space's own decode and hands the packed
            /// value to FromArgb.
            /// </summary>
            public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
                uint[] colorTable = this.m_ColorSpace.GetColorTable();
                if (colorTable == null)
                {
                    PdfDocument.ParserLog?.AddItem(
                        new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_IndexedColorSpaceHasInvalidData)
                    );
                    color = default(System.Drawing.Color);
                    return false;
                }

                int index = Math.Min(this.m_ColorSpace.HiVal, Math.Max(0, this.Index));
                color = System.Drawing.Color.FromArgb((alpha << 24) | ((int)colorTable[index] & 0x00FFFFFF));
                return true;
            }

            public override ColorSpace ColorSpace
            {
                get { return this.m_ColorSpace; }
            }

            #endregion ColorBase impl
        }

        #endregion Color and ColorBase
    }
}
