/*
 * Reset-form action: after the base data it reads Flags and passes ReadProcessedFields whether the
 * IncludeExclude bit is set.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionResetForm : ActionFieldsBase
    {
        private protected override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            Flags flags = (Flags)pdh.GetInt("Flags", null);
            ReadProcessedFields(pdh, (flags & Flags.IncludeExclude) != 0);
        }
    }
}
