/*
 * Loads the document's interactive form dictionary. Read takes the signature flags and parses each
 * field the Fields array references into the shared field collection, skipping name checks. It
 * then loads the DR default resources and numbers fields by their position in the CO array. It
 * keeps entries it does not recognise and registers the form with the parser under its object id.
 * Reset empties the fields and drops resources and unknown entries, but leaves SigFlags as it was.
 * CalculatedField gives the sort order for calculated fields.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.AcroForms
{
    internal class AcroForm : PdfIndirectSerializableObject, IFieldCollectionOwner
    {
        /// <summary>
        /// Sorts by CalculationIndex and breaks ties with FieldIndex. Example: two fields both with
        /// index 2 and FieldIndex 5 and 3 compare as Sign(5 - 3) = 1, so the one at 3 comes first.
        /// </summary>
        private class CalculatedField : IComparable<CalculatedField>
        {
            public Field Field;
            public int FieldIndex;
            public int CompareTo(CalculatedField other)
            {
                if (Field.CalculationIndex == other.Field.CalculationIndex)
                    return Math.Sign(FieldIndex - other.FieldIndex);
                return Math.Sign(Field.CalculationIndex - other.Field.CalculationIndex);
            }
        }
        
        /// <summary>
        /// Bit values for SigFlags: 1 says the document has signatures, 2 says it must be saved
        /// append-only.
        /// </summary>
        internal static class SigFlagsConstants
        {
            public const int SignaturesExist = 1;
            public const int AppendOnly = 2;
        }

        internal class DefaultResourceDictionary : ResourceDictionary
        {
            /// <summary>
            /// The DR entry parser always succeeds: it builds an empty dictionary and fills it from
            /// the given holder.
            /// </summary>
            internal class Parser : PdfObjParser<DefaultResourceDictionary, IPdfDictHolder>
            {
                public static readonly Parser Instance = new Parser();

                protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out DefaultResourceDictionary obj)
                {
                    obj = new DefaultResourceDictionary();
                    obj.Read(parser.Doc, value);
                    return true;
                }
            }

            public DefaultResourceDictionary()
            {
                // Default resources start with ProcSet.None, so no procedure set is assumed until
                // Read supplies one.
                ProcSet = ProcSet.None;
            }
        }

        /// <summary>
        /// Used when SigFlags is absent, so no signature bits are set.
        /// </summary>
        private const int c_DefSigFlags = 0;

        private PdfDocument _doc;
        private FieldCollection _fields;
        internal int SigFlags;
        internal DefaultResourceDictionary DefaultResources;
        /// <summary>
        /// Entries of the form dictionary outside s_KnownProps, copied by Read so they are not
        /// lost.
        /// </summary>
        private PdfDict _unknownProps;

        /// <summary>
        /// Keys kept out of _unknownProps. XFA is listed even though Read does not parse it, so an
        /// XFA entry is not carried among the unknown properties either.
        /// </summary>
        private static readonly HashSet<string> s_KnownProps = new HashSet<string>
        {
            "Fields",
            "SigFlags",
            "DR",
            "XFA",
            "CO",
        };

        internal AcroForm(PdfDocument doc)
        {
            _doc = doc;
            _fields = new FieldCollection(this);
        }

        internal void Read(IPdfDictHolder pdh)
        {
            PdfDocument.ParserLog?.BeginParseValue(GetType(), pdh);
            SigFlags = pdh.GetInt("SigFlags", c_DefSigFlags);
            PdfRef[] fieldRefs;
            if (pdh.TryGetRefArray("Fields", out fieldRefs, false))
            {
                for (int i = 0; i < fieldRefs.Length; i++)
                {
                    // References that do not resolve to a dictionary, and dictionaries Field.Parse
                    // turns into null, are skipped silently.
                    if (fieldRefs[i].TryGetReferencedDict(out var value))
                    {
                        Field field = Field.Parse(Doc, value, null);
                        if (field != null)
                        {
                            // Loaded fields keep their names as stored in the file, so empty or
                            // duplicate names neither throw nor get a generated fldN name.
                            _fields.AddNoCheckName(field);
                        }
                    }
                }
            }
            DefaultResources = pdh.GetObject(Doc, "DR", DefaultResourceDictionary.Parser.Instance);
            // A field's position in CO becomes its calculation index; the third entry gets 2.
            // Entries whose parsed object is not a Field are skipped, and fields missing from CO
            // keep their existing index.
            if (pdh.TryGetRefArray("CO", out var co, false))
            {
                var parser = Doc.Parser;
                for (int i = 0; i < co.Length; i++)
                {
                    if (parser.GetParsedObject(co[i].RefID) is Field f)
                        f.mi_CalculationIndex = i;
                }
            }
            pdh.CopyToExcluding(ref _unknownProps, s_KnownProps);

            // Registering lets later parser lookups of this object id resolve to this instance.
            if (!pdh.ObjID.IsEmpty())
                Doc.Parser.SetParsedObject(pdh.ObjID, this);

            Loaded(Doc);
            PdfDocument.ParserLog?.EndOperation();
        }

        internal void Reset()
        {
            // Clearing runs OnRemove on every field through FieldCollection.ClearItems.
            _fields.Clear();
            DefaultResources = null;
            _unknownProps = null;
        }

        public PdfDocument Doc
        {
            get { return _doc; }
        }

        public FieldCollection Fields
        {
            get { return _fields; }
        }
    }
}
