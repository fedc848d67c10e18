/*
 * Lists the OpenType layout features the font subsetter knows, as a uint enum nested in
 * FontSubSet, so a tag read from a font's feature list can be cast to it and compared directly.
 */
using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// OpenType feature tags: the four characters of the tag packed big-endian, as the feature
        /// list stores them.
        /// </summary>
        public enum FeatureTag : uint
        {
            abvf = 0x61627666,
            abvm = 0x6162766D,
            abvs = 0x61627673,
            blwm = 0x626C776D,
            blws = 0x626C7773,
            calt = 0x63616C74,
            ccmp = 0x63636D70,
            clig = 0x636C6967,
            curs = 0x63757273,
            fin2 = 0x66696E32,
            fin3 = 0x66696E33,
            fina = 0x66696E61,
            haln = 0x68616C6E,
            init = 0x696E6974,
            isol = 0x69736F6C,
            /// <summary>
            /// Each value is the tag's ASCII codes with the first character in the top byte: for
            /// kern, 'k' 0x6B, 'e' 0x65, 'r' 0x72 and 'n' 0x6E give 0x6B65726E. A tag that is not
            /// listed still casts to the enum but matches no name.
            /// </summary>
            kern = 0x6B65726E,
            liga = 0x6C696761,
            ljmo = 0x6C6A6D6F,
            locl = 0x6C6F636C,
            mark = 0x6D61726B,
            med2 = 0x6D656432,
            medi = 0x6D656469,
            mkmk = 0x6D6B6D6B,
            mset = 0x6D736574,
            palt = 0x70616C74,
            pres = 0x70726573,
            psts = 0x70737473,
            rclt = 0x72636C74,
            rlig = 0x726C6967,
            stch = 0x73746368,
            tjmo = 0x746A6D6F,
            valt = 0x76616C74,
            vert = 0x76657274,
            vjmo = 0x766A6D6F,
            vkrn = 0x766B726E,
            vpal = 0x7670616C,
            vrt2 = 0x76727432,
            vrtr = 0x76727472
        }
    }
}
