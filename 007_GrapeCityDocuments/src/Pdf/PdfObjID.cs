/*
 * Identifies an indirect PDF object by its object number and generation. It serves as a value-type
 * key whose equality compares both parts.
 */
using System;
using System.ComponentModel;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct PdfObjID : IEquatable<PdfObjID>
    {
        public static readonly PdfObjID Empty = new PdfObjID(0, 0);

        public int ObjID;
        public int Gen;
        public PdfObjID(int objID, int gen)
        {
            this.ObjID = objID;
            this.Gen = gen;
        }
        /// <summary>
        /// Any object number of zero or below counts as empty, whatever the generation, so (0, 5)
        /// is empty just like Empty itself.
        /// </summary>
        public bool IsEmpty()
        {
            return ObjID <= 0;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PdfObjID))
                return false;

            PdfObjID a1 = this;
            PdfObjID a2 = (PdfObjID)obj;
            return a1 == a2;
        }
        public override int GetHashCode()
        {
            // XOR makes (5, 0) and (0, 5) hash alike, but Equals still tells them apart.
            return ObjID ^ Gen;
        }
        public override string ToString()
        {
            // Prints the pair as "12 0", the order used in PDF object headers and references.
            return $"{ObjID} {Gen}";
        }
        public static bool operator ==(PdfObjID v1, PdfObjID v2)
        {
            return v1.ObjID == v2.ObjID && v1.Gen == v2.Gen;
        }
        public static bool operator !=(PdfObjID v1, PdfObjID v2)
        {
            return !(v1 == v2);
        }

        #region IEquatable<PdfObjID>

        /// <summary>
        /// This explicit implementation is reached through IEquatable, for example by
        /// EqualityComparer&lt;PdfObjID&gt;.Default. It compares without boxing, unlike
        /// Equals(object).
        /// </summary>
        bool IEquatable<PdfObjID>.Equals(PdfObjID other)
        {
            return ObjID == other.ObjID && Gen == other.Gen;
        }

        #endregion
    }
}
