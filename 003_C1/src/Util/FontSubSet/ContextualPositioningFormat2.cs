using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual positioning, format 2: class rules per class of the first glyph; a class
        /// without rules has an empty set.
        /// </summary>
        internal class ContextualPositioningFormat2 : Positioning
        {
            public ContextualPositioningFormat2(CoverageTable coverage, PosClassRule[][] posClassSets, ClassTable classDef)
                : base(2)
            {
                for (int i = 0; i < posClassSets.Length; i++)
                    posClassSets[i] = posClassSets[i] ?? new PosClassRule[0];
                Coverage = coverage;
                PosClassSets = posClassSets;
                ClassDef = classDef;
            }

            public CoverageTable Coverage { get; private set; }
            public PosClassRule[][] PosClassSets { get; private set; }
            public ClassTable ClassDef { get; private set; }
        }
    }
}
