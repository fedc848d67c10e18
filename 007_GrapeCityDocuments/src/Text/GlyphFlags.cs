/*
 * Per-glyph bits, with two-bit fields for Arabic joining (0x300), baseline (0x3000) and glyph
 * class (0xC000).
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum GlyphFlags
	{
		None = 0x0,
		ClusterStart = 0x1,
		RunStart = 0x2,
		GsubRunStart = 0x4,
		GposRunStart = 0x8,
		BreakGposContext = 0x10,
		Vertical = 0x20,
		Sideways = 0x40,
		NoKerning = 0x80,
		/// <summary>
		/// Each field's zero member, such as XN, RomanBaseline or OtherClass, is that field's
		/// default state. Read a field as flags &amp; mask: for example, 0x8000 &amp; ClassMask
		/// gives LigatureClass.
		/// </summary>
		XN = 0x0,
		XR = 0x100,
		XL = 0x200,
		XM = 0x300,
		ArabicJoiningMask = 0x300,
		IsInlineObject = 0x400,
		IsTab = 0x800,
		RomanBaseline = 0x0,
		IdeographicBaseline = 0x1000,
		MathBaseline = 0x2000,
		HangingBaseline = 0x3000,
		BaselineMask = 0x3000,
		OtherClass = 0x0,
		BaseClass = 0x4000,
		LigatureClass = 0x8000,
		MarkClass = 0xC000,
		ClassMask = 0xC000,
		NoAdvance = 0x10000,
		TabWithAlignment = 0x20000,
		EmulatedUpright = 0x40000
	}
}
