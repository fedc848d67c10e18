/*
 * Editing rights as bit flags; Enabled 0xF is all four individual rights ORed together.
 */
using System;

namespace GrapeCity.Documents.Pdf.Security
{
	[Flags]
	internal enum EditingPermissions
	{
		Enabled = 0xF,
		Disabled = 0x0,
		CreateModifyFormFields = 0x1,
		CreateModifyAnnotationsFillFieldValues = 0x2,
		FillFieldValues = 0x4,
		AssembleDocument = 0x8
	}
}
