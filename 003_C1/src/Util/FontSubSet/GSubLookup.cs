using System;
using System.Collections.Generic;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A GSUB lookup: its type and subtables.
        /// </summary>
        internal class GSubLookup : Lookup
        {
            private readonly List<Substitution> _substitutions = new List<Substitution>();

            public GSubLookup(GSubLookupType type, ushort lookupFlag)
                : base(lookupFlag)
            {
                Type = type;
            }

            /// <summary>An extension lookup takes the type of the subtables it wraps.</summary>
            public GSubLookupType Type { get; set; }
            public List<Substitution> Substitutions { get { return _substitutions; } }
        }
    }
}
