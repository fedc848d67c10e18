using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Alternate substitution: one set of alternates per coverage index.
        /// </summary>
        internal class AlternateSubstitution : Substitution
        {
            /// <summary>
            /// Both arguments are stored as given, not copied, so later changes to the caller's
            /// arrays show here.
            /// </summary>
            public AlternateSubstitution(CoverageTable coverage, ushort[][] sequences)
                : base(1)
            {
                Coverage = coverage;
                Sequences = sequences;
            }

            public CoverageTable Coverage { get; private set; }
            public ushort[][] Sequences { get; private set; }
        }
    }
}
