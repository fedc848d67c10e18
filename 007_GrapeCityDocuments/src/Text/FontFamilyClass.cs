/*
 * Font family classification packed into a short: the high byte is the class and the low byte the
 * subclass, so each subclass value is its class value plus a small number.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum FontFamilyClass : short
	{
		/// <summary>
		/// NoClassification is 0 and has no bits, so HasFlag(NoClassification) is true for every
		/// value; compare with == instead.
		/// </summary>
		NoClassification = 0x0,
		/// <summary>
		/// ClassMask keeps bits 0x7F00. For Sans_Humanist 0x802, 0x802 &amp; 0x7F00 gives 0x800,
		/// which is SansSerif, the class to compare against.
		/// </summary>
		ClassMask = 0x7F00,
		OldstyleSerifs = 0x100,
		Oldstyle_IBMRoundedLegibility = 0x101,
		Oldstyle_Garalde = 0x102,
		Oldstyle_Venetian = 0x103,
		Oldstyle_ModifiedVenetian = 0x104,
		Oldstyle_DutchModern = 0x105,
		Oldstyle_DutchTraditional = 0x106,
		Oldstyle_Contemporary = 0x107,
		Oldstyle_Calligraphic = 0x108,
		/// <summary>
		/// Subclass 0xF marks the miscellaneous member of each class, as in 0x10F here and 0x80F
		/// for Sans_Miscellaneous.
		/// </summary>
		Oldstyle_Miscellaneous = 0x10F,
		TransitionalSerifs = 0x200,
		Transitional_DirectLine = 0x201,
		Transitional_Script = 0x202,
		Transitional_Miscellaneous = 0x20F,
		ModernSerifs = 0x300,
		Modern_Italian = 0x301,
		Modern_Script = 0x302,
		Modern_Miscellaneous = 0x30F,
		ClarendonSerifs = 0x400,
		Clarendon_Clarendon = 0x401,
		Clarendon_Modern = 0x402,
		Clarendon_Traditional = 0x403,
		Clarendon_Newspaper = 0x404,
		Clarendon_StubSerif = 0x405,
		Clarendon_Monotone = 0x406,
		Clarendon_Typewriter = 0x407,
		Clarendon_Miscellaneous = 0x40F,
		SlabSerifs = 0x500,
		Slab_Monotone = 0x501,
		Slab_Humanist = 0x502,
		Slab_Geometric = 0x503,
		Slab_Swiss = 0x504,
		Slab_Typewriter = 0x505,
		Slab_Miscellaneous = 0x50F,
		/// <summary>
		/// Class numbers 6 and 11 (0x600 and 0xB00) have no name, so the classes jump from 0x500 to
		/// 0x700 and from 0xA00 to 0xC00.
		/// </summary>
		FreeformSerifs = 0x700,
		Freeform_Modern = 0x701,
		Freeform_Miscellaneous = 0x70F,
		SansSerif = 0x800,
		Sans_IBMNeoGrotesqueGothic = 0x801,
		Sans_Humanist = 0x802,
		Sans_LowXRoundGeometric = 0x803,
		Sans_HighXRoundGeometric = 0x804,
		Sans_NeoGrotesqueGothic = 0x805,
		Sans_ModifiedNeoGrotesqueGothic = 0x806,
		Sans_TypewriterGothic = 0x809,
		Sans_Matrix = 0x80A,
		Sans_Miscellaneous = 0x80F,
		Ornamentals = 0x900,
		Ornamentals_Engraver = 0x901,
		Ornamentals_BlackLetter = 0x902,
		Ornamentals_Decorative = 0x903,
		Ornamentals_ThreeDimensional = 0x904,
		Ornamentals_Miscellaneous = 0x90F,
		Scripts = 0xA00,
		Scripts_Uncial = 0xA01,
		Scripts_BrushJoined = 0xA02,
		Scripts_FormalJoined = 0xA03,
		Scripts_MonotoneJoined = 0xA04,
		Scripts_Calligraphic = 0xA05,
		Scripts_BrushUnjoined = 0xA06,
		Scripts_FormalUnjoined = 0xA07,
		Scripts_MonotoneUnjoined = 0xA08,
		Scripts_Miscellaneous = 0xA0F,
		Symbolic = 0xC00,
		Symbolic_MixedSerif = 0xC03,
		Symbolic_OldstyleSerif = 0xC06,
		Symbolic_NeoGrotesqueSansSerif = 0xC07,
		Symbolic_Miscellaneous = 0xC0F
	}
}
