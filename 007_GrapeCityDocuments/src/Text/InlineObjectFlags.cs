/*
 * Inline object bits with two-bit break-before (0x30) and break-after (0xC0) fields; CanBreak is
 * 0, meaning both fields are unset.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum InlineObjectFlags
	{
		None = 0x0,
		SidewaysInVerticalText = 0x1,
		CanBreak = 0x0,
		MayNotBreakBefore = 0x10,
		MustBreakBefore = 0x20,
		BreakBeforeMask = 0x30,
		MayNotBreakAfter = 0x40,
		MustBreakAfter = 0x80,
		BreakAfterMask = 0xC0
	}
}
