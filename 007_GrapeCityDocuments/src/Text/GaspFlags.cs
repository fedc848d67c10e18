/*
 * Rendering behaviour bits for ranges in the OpenType gasp table, held in a ushort.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum GaspFlags : ushort
	{
		None = 0,
		GridFit = 1,
		DoGray = 2,
		SymmetricGridFit = 4,
		SymmetricSmoothing = 8
	}
}
