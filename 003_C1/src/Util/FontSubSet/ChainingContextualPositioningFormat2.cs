using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual positioning, format 2: chained class rules per class of the first glyph,
        /// with one class table each for the backtrack, input and lookahead glyphs.
        /// </summary>
        internal class ChainingContextualPositioningFormat2 : Positioning
        {
            public ChainingContextualPositioningFormat2(CoverageTable coverage, ChainPosClassRule[][] chainPosSets,
                ClassTable backtrackClassDef, ClassTable inputClassDef, ClassTable lookaheadClassDef)
                : base(2)
            {
                for (int i = 0; i < chainPosSets.Length; i++)
                    chainPosSets[i] = chainPosSets[i] ?? new ChainPosClassRule[0];
                Coverage = coverage;
                ChainPosSets = chainPosSets;
                BacktrackClassDef = backtrackClassDef;
                InputClassDef = inputClassDef;
                LookaheadClassDef = lookaheadClassDef;
            }

            public CoverageTable Coverage { get; private set; }
            public ChainPosClassRule[][] ChainPosSets { get; private set; }
            public ClassTable BacktrackClassDef { get; private set; }
            public ClassTable InputClassDef { get; private set; }
            public ClassTable LookaheadClassDef { get; private set; }
        }
    }
}
