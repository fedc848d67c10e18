/*
 * Handles DeviceN and NChannel colour spaces. Read parses the colorant names at array element 1
 * and, when a fifth element exists, an attributes dictionary with Subtype, Colorants, Process and
 * MixingHints. The alternate space and tint transform come from SeparationBase, which decodes
 * through the tint function when it can and otherwise falls back to TryDecodeColorInt here. That
 * fallback converts a lone Black-like colorant, or two or three process colorants, to ARGB with a
 * simple CMYK formula. Colours read from a content stream take every operand on the stack as a
 * component.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using SmartAssembly.Attributes;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal class DeviceN : SeparationBase
    {
        #region Object model
        /// <summary>
        /// Subtype used when the attributes dictionary has no Subtype entry, and also when no
        /// attributes dictionary exists at all, since the field then stays at its zero value.
        /// </summary>
        const SubtypeEnum c_DefSubtype = SubtypeEnum.DeviceN;
        [Obfuscation(ApplyToMembers = true)]
        [DoNotObfuscateType]
        internal enum SubtypeEnum
        {
            DeviceN = 0,
            NChannel = 1,
        }
        /// <summary>
        /// Colorant names from array element 1; their count is the ColorComponentCount and they set
        /// the order of tint components.
        /// </summary>
        public string[] Names;
        public SubtypeEnum Subtype;
        /// <summary>
        /// Colorants, Process and MixingHints stay null unless the attributes dictionary contains
        /// the matching entry.
        /// </summary>
        public ColorantsDef Colorants;
        public ProcessDef Process;
        public MixingHintsDef MixingHints;
        /// <summary>
        /// Maps each colorant name to the Separation colour space defined for it.
        /// </summary>
        internal class ColorantsDef : Dictionary<string, Separation>
        {
            /// <summary>
            /// Every key must resolve to a Separation. One failure makes the whole parse return
            /// null, which Read turns into a failed read.
            /// </summary>
            internal static ColorantsDef Parse(PdfDocument doc, IPdfDictHolder pdh)
            {
                var defs = new ColorantsDef();
                foreach (var key in pdh.Value.Keys)
                {
                    var cs = pdh.GetObject<Separation, ColorSpace, object>(doc, key,
                        ColorSpace.Parser.Instance);
                    if (cs == null)
                        return null;
                    defs.Add(key, cs);
                }
                return defs;
            }
        }

        internal class ProcessDef
        {
            public ColorSpace ColorSpace;
            public string[] Components;
            /// <summary>
            /// Components is required, and without it the parse returns null. ColorSpace is stored
            /// as resolved.
            /// </summary>
            internal static ProcessDef Parse(PdfDocument doc, IPdfDictHolder pdh)
            {
                var def = new ProcessDef();
                def.ColorSpace = pdh.GetObject<ColorSpace, ColorSpace, object>(doc, "ColorSpace",
                    ColorSpace.Parser.Instance);
                if (!pdh.TryGetNameArray("Components", out def.Components, false))
                    return null;
                return def;
            }
        }

        internal class MixingHintsDef
        {
            public Dictionary<string, float> Solidities;
            public string[] PrintingOrder;
            public Dictionary<string, Function> DotGain;

            /// <summary>
            /// Solidities and DotGain are optional, but every value in them must parse, as a number
            /// or as a function respectively. PrintingOrder is required. Any failure returns null,
            /// and Read treats that as a failed read.
            /// </summary>
            internal static MixingHintsDef Parse(PdfDocument doc, IPdfDictHolder pdh)
            {
                var def = new MixingHintsDef();
                IPdfDictHolder h;
                if (pdh.TryGetDict("Solidities", out h))
                {
                    def.Solidities = new Dictionary<string, float>();
                    foreach (var key in h.Value.Keys)
                    {
                        float f;
                        if (!h.TryGetFloat(key, out f))
                            return null;
                        def.Solidities.Add(key, f);
                    }
                }
                if (!pdh.TryGetNameArray("PrintingOrder", out def.PrintingOrder, false))
                    return null;
                if (pdh.TryGetDict("DotGain", out h))
                {
                    def.DotGain = new Dictionary<string, Function>();
                    foreach (var key in h.Value.Keys)
                    {
                        var func = h.GetObject<Function, Function, IPdfDictHolder>(doc, key,
                            Function.Parser.Instance);
                        if (func == null)
                            return null;
                        def.DotGain.Add(key, func);
                    }
                }
                return def;
            }
        }

        #endregion Object model

        #region Parsing
        /// <summary>
        /// Expects [family names alternate tintTransform attributes?]. base.Read requires at least
        /// four elements and reads elements 2 and 3; this method reads element 1 and the optional
        /// element 4. Any sub-dictionary that is present but fails to parse fails the whole read.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (!base.Read(doc, pah))
                return false;
            IPdfDictHolder attrs = null;
            if (!pah.TryGetNameArray(1, out this.Names))
                return false;
            if (pah.Value.Count > 4)
            {
                // When a fifth element exists it must be a dictionary; anything else rejects the
                // colour space.
                if (!pah.TryGetDict(4, out attrs))
                    return false;
                this.Subtype = attrs.GetEnum<SubtypeEnum>("Subtype", c_DefSubtype);
                IPdfDictHolder dict;
                if (attrs.TryGetDict("Colorants", out dict))
                {
                    if (null == (this.Colorants = ColorantsDef.Parse(doc, dict)))
                        return false;
                }
                if (attrs.TryGetDict("Process", out dict))
                {
                    if (null == (this.Process = ProcessDef.Parse(doc, dict)))
                        return false;
                }
                if (attrs.TryGetDict("MixingHints", out dict))
                {
                    if (null == (this.MixingHints = MixingHintsDef.Parse(doc, dict)))
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Fallback used when the tint transform yields no calculator. Only one, two or three
        /// components are handled; any other count, including -1 for missing names, falls through
        /// to the warning at the end and returns false.
        /// </summary>
        private protected override bool TryDecodeColorInt(float[] colorComponents, byte alpha, out uint color)
        {
            switch (this.Subtype)
            {
                case SubtypeEnum.DeviceN:
                    switch (this.ColorComponentCount)
                    {
                        // A single Black colorant, matched without regard to case, becomes a gray
                        // with inverted tint. For example, tint 0.25 rounds to 64, which gives 191
                        // in each of R, G and B.
                        case 1:
                            if (string.Compare(this.Names[0], "Black", true) == 0)
                            {
                                uint c = (uint)(255 - Math.Max(0, Math.Min(255, (int)Math.Round(colorComponents[0] * 255))));
                                color = ((uint)alpha) << 24 | c << 16 | c << 8 | c;
                                return true;
                            }

                            break;

                        case 2:
                        case 3:
                            // Each colorant must be one of the four process names, matched with
                            // case. Any other name throws rather than logging, and a process
                            // colorant that is absent counts as 0.
                            int icyan = -1, imagenta = -1, iyellow = -1, iblack = -1;
                            for (int i = 0; i < this.ColorComponentCount; i++)
                            {
                                string name = this.Names[i];
                                switch (name)
                                {
                                    case "Cyan":
                                        icyan = i;
                                        break;

                                    case "Yellow":
                                        iyellow = i;
                                        break;

                                    case "Black":
                                        iblack = i;
                                        break;

                                    case "Magenta":
                                        imagenta = i;
                                        break;

                                    default:
                                        throw new Exception(Strings.ImageDecoder_DeviceNUnsupported);
                                }
                            }

                            float cyan = icyan < 0 ? 0 : colorComponents[icyan];
                            float magenta = imagenta < 0 ? 0 : colorComponents[imagenta];
                            float yellow = iyellow < 0 ? 0 : colorComponents[iyellow];
                            float black = iblack < 0 ? 0 : colorComponents[iblack];
                            // Each channel is 1 - (ink*(1-K) + K), scaled to 0..255 and rounded by
                            // adding 0.5 before truncating. For example, Cyan 0.5 and Black 0.2
                            // give 1 - (0.4 + 0.2) = 0.4, so R = 102.
                            uint r = (uint)Math.Clamp((1.0 - (cyan * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            uint g = (uint)Math.Clamp((1.0 - (magenta * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            uint b = (uint)Math.Clamp((1.0 - (yellow * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            // Packed as ARGB, with the alpha byte in the top eight bits.
                            color = ((uint)alpha) << 24 | r << 16 | g << 8 | b;
                            return true;
                    }

                    break;
                // NChannel repeats the DeviceN handling, and in the single-colorant case it also
                // accepts one more fixed colorant name.
                case SubtypeEnum.NChannel:
                    switch (this.ColorComponentCount)
                    {
                        case 1:
                            if (string.Compare(this.Names[0], "Black", true) == 0)
                            {
                                uint c = (uint)(255 - Math.Max(0, Math.Min(255, (int)Math.Round(colorComponents[0] * 255))));
                                color = ((uint)alpha) << 24 | c << 16 | c << 8 | c;
                                return true;
                            }

                            // This second spot colorant name is rendered the same way as Black, as
                            // an inverted gray of its tint.
                            if (string.Compare(this.Names[0], "PANTONE Cool Gray 10 U", true) == 0)
                            {
                                uint c = (uint)(255 - Math.Max(0, Math.Min(255, (int)Math.Round(colorComponents[0] * 255))));
                                color = ((uint)alpha) << 24 | c << 16 | c << 8 | c;
                                return true;
                            }

                            break;

                        case 2:
                        case 3:
                            int icyan = -1, imagenta = -1, iyellow = -1, iblack = -1;
                            for (int i = 0; i < this.ColorComponentCount; i++)
                            {
                                string name = this.Names[i];
                                switch (name)
                                {
                                    case "Cyan":
                                        icyan = i;
                                        break;

                                    case "Yellow":
                                        iyellow = i;
                                        break;

                                    case "Black":
                                        iblack = i;
                                        break;

                                    case "Magenta":
                                        imagenta = i;
                                        break;

                                    default:
                                        throw new Exception(Strings.ImageDecoder_DeviceNUnsupported);
                                }
                            }

                            float cyan = icyan < 0 ? 0 : colorComponents[icyan];
                            float magenta = imagenta < 0 ? 0 : colorComponents[imagenta];
                            float yellow = iyellow < 0 ? 0 : colorComponents[iyellow];
                            float black = iblack < 0 ? 0 : colorComponents[iblack];
                            uint r = (uint)Math.Clamp((1.0 - (cyan * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            uint g = (uint)Math.Clamp((1.0 - (magenta * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            uint b = (uint)Math.Clamp((1.0 - (yellow * (1.0 - black) + black)) * 255.0 + 0.5, 0.0, 255.0);
                            color = ((uint)alpha) << 24 | r << 16 | g << 8 | b;
                            return true;
                    }

                    break;
            }

            // Reached for unsupported component counts, or for a single colorant whose name is not
            // recognised.
            color = 0;
            PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_DeviceNUnsupported));
            return false;
        }

        #endregion Parsing

        #region ColorSpace impl

        public override string FamilyName
        {
            get { return "DeviceN"; }
        }

        /// <summary>
        /// Returns -1 when there are no usable names; GetDefaultColor turns that into an empty
        /// component array.
        /// </summary>
        internal override int ColorComponentCount
        {
            get
            {
                if (this.Names == null || this.Names.Length == 0)
                    return -1;
                return this.Names.Length;
            }
        }

        /// <summary>
        /// Math.Max guards against the -1 count, so a space without names yields an empty array
        /// instead of throwing.
        /// </summary>
        internal override ColorSpace.ColorBase GetDefaultColor()
        {
            // The default colour is a full-ink tint of 1 for each colorant.
            var colorComponents = new float[Math.Max(0, ColorComponentCount)];
            Array.Fill(colorComponents, 1f);
            return new Color(this, colorComponents);
        }


        /// <summary>
        /// Consumes the whole operand stack, popping from the top into the last slot so the
        /// components keep their operand order. A non-numeric operand aborts with null.
        /// </summary>
        internal override ColorSpace.ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            var ar = new float[stack.Count];
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                float c;
                if (!stack.TryPopFloat(out c))
                    return null;

                ar[i] = c;
            }

            return new Color(this, ar);
        }
        /// <summary>
        /// One 0..1 pair per colorant, whatever the bit depth; e.g. three colorants give [0 1 0 1 0
        /// 1].
        /// </summary>
        internal override float[] GetDefaultDecode(int bitsPerComponent)
        {
            var decode = new float[ColorComponentCount * 2];

            for (int i = 0; i < decode.Length; i += 2)
            {
                decode[i] = 0;
                decode[i + 1] = 1;
            }
            return decode;

        }

        #endregion ColorSpace impl
    }
}
