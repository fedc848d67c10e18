/*
 * Gives each script, or each set of scripts, one byte value, named by joining ISO 15924
 * four-letter codes with underscores. This lets a whole set of scripts be kept as a single small
 * number. Values run from 0 to 56 with no gaps.
 */
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines GSUB Script Profiles.
    /// </summary>
    internal enum ScriptExtension : byte
    {
        /// <summary>
        /// The first two values are not script codes and come before all named scripts.
        /// </summary>
        NoExtension = 0,
        OtherExtension = 1,
        /// <summary>
        /// Single scripts take 2 through 8, in alphabetical order of code.
        /// </summary>
        Beng = 2,
        Deva = 3,
        Dupl = 4,
        Grek = 5,
        Hani = 6,
        Latn = 7,
        /// <summary>
        /// Nandinagari.
        /// </summary>
        Nand = 8,

        /// <summary>
        /// From here on, sets are ordered by how many scripts they hold, from two up to twenty-one
        /// at 56, and then alphabetically. The codes inside each name are also alphabetical, e.g.
        /// Arab_Rohg_Syrc_Thaa.
        /// </summary>
        Arab_Copt = 9,
        Arab_Rohg = 10,
        Arab_Syrc = 11,
        Arab_Thaa = 12,
        Armn_Geor = 13,
        Beng_Deva = 14,
        Bopo_Hani = 15,
        Bugi_Java = 16,
        Cprt_Linb = 17,
        Cyrl_Glag = 18,
        Cyrl_Latn = 19,
        Cyrl_Perm = 20,
        Deva_Gran = 21,
        Deva_Nand = 22,
        Deva_Shrd = 23,
        Deva_Taml = 24,
        Geor_Latn = 25,
        Gran_Taml = 26,
        Gujr_Khoj = 27,
        Guru_Mult = 28,
        Hira_Kana = 29,
        Knda_Nand = 30,
        Latn_Mong = 31,
        Mong_Phag = 32,
        Arab_Syrc_Thaa = 33,
        Beng_Cakm_Sylo = 34,
        Cakm_Mymr_Tale = 35,
        Cprt_Lina_Linb = 36,
        Deva_Gran_Knda = 37,
        Deva_Gran_Latn = 38,
        Hani_Hira_Kana = 39,
        Kali_Latn_Mymr = 40,
        Arab_Rohg_Syrc_Thaa = 41,
        Beng_Deva_Gran_Knda = 42,
        Buhd_Hano_Tagb_Tglg = 43,
        Deva_Dogr_Kthi_Mahj = 44,
        Bopo_Hang_Hani_Hira_Kana = 45,
        Bopo_Hang_Hani_Hira_Kana_Yiii = 46,
        Deva_Knda_Mlym_Orya_Taml_Telu = 47,
        Adlm_Arab_Mand_Mani_Phlp_Rohg_Sogd_Syrc = 48,
        Beng_Deva_Gran_Knda_Nand_Orya_Telu_Tirh = 49,
        Deva_Dogr_Gujr_Guru_Khoj_Kthi_Mahj_Modi_Sind_Takr_Tirh = 50,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Taml_Telu_Tirh = 51,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Shrd_Taml_Telu_Tirh = 52,
        Deva_Dogr_Gujr_Guru_Khoj_Knda_Kthi_Mahj_Modi_Nand_Sind_Takr_Tirh = 53,
        Deva_Dogr_Gujr_Guru_Khoj_Knda_Kthi_Mahj_Mlym_Modi_Nand_Sind_Takr_Tirh = 54,
        Beng_Deva_Dogr_Gong_Gonm_Gran_Gujr_Guru_Knda_Mahj_Mlym_Nand_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh = 55,
        /// <summary>
        /// Same codes as 55 plus Limb; the byte underlying type leaves room up to 255.
        /// </summary>
        Beng_Deva_Dogr_Gong_Gonm_Gran_Gujr_Guru_Knda_Limb_Mahj_Mlym_Nand_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh = 56
    }
}
