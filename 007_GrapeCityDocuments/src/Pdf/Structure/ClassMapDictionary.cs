/*
 * Keeps a sorted map from string keys to AttrCollection values for one StructTreeRoot; the
 * constructor records that root as owner, and Owner returns it already typed.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
#nullable enable

namespace GrapeCity.Documents.Pdf.Structure
{
    internal class ClassMapDictionary : OwnedSortedDictionary<string, AttrCollection>
    {
        public ClassMapDictionary(StructTreeRoot owner)
        {
            base.Owner = owner;
        }

        public new StructTreeRoot Owner => (StructTreeRoot)base.Owner;
    }

}
