/*
 * Per-code-point bits packed into a ushort, mixing single flags with multi-bit fields that are
 * read through masks.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum CodePointFlags : ushort
	{
		None = 0x0,
		GraphemeStart = 0x1,
		WordStart = 0x2,
		Sideways = 0x4,
		UprightIfTransformed = 0x8,
		SidewaysIfNotTransformed = 0xC,
		Whitespace = 0x10,
		Tabulation = 0x20,
		TabOrWhitespace = 0x30,
		InlineObject = 0x40,
		/// <summary>
		/// Zero-valued names such as MayNotBreak and AmbiguousWidth are states of a masked field.
		/// Test them with (flags &amp; BreakAfterMask) == MayNotBreak, because HasFlag with zero is
		/// always true.
		/// </summary>
		MayNotBreak = 0x0,
		CanBreak = 0x100,
		MustBreak = 0x200,
		BreakAfterMask = 0x300,
		LineSeparator = 0x400,
		KeepWithNext = 0x800,
		Arabic = 0x1000,
		HiddenWhitespace = 0x2000,
		AmbiguousWidth = 0x0,
		Narrow = 0x4000,
		Wide = 0x8000,
		NeutralWidth = 0xC000,
		WidthMask = 0xC000
	}
}
