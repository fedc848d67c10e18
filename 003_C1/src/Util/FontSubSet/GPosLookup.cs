using System;
using System.Collections.Generic;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A GPOS lookup: its type and subtables.
        /// </summary>
        internal class GPosLookup : Lookup
        {
            private readonly List<Positioning> _positionings = new List<Positioning>();

            public GPosLookup(GPosLookupType type, ushort lookupFlag)
                : base(lookupFlag)
            {
                Type = type;
            }

            /// <summary>An extension lookup takes the type of the subtables it wraps.</summary>
            public GPosLookupType Type { get; set; }
            public List<Positioning> Positionings { get { return _positionings; } }
        }
    }
}
