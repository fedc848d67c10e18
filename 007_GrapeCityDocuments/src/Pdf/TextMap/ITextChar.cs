/*
 * Index and Length of a character entry within a text line.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal interface ITextChar
	{
		int Index { get; }

		int Length { get; }
	}
}
