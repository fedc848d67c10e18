/*
 * Parses an OpenType GSUB table that sits in unmanaged memory into a tree of script, feature and
 * lookup objects. The GsubTable constructor reads three offsets from the table header. It hands
 * the script and feature parts to TU helpers, and ReadLookupList picks a LookupTableType class for
 * each lookup by its type number. Each lookup class turns its subtable offsets into format objects
 * by reading the first value of each subtable, and each format class walks its own offsets inside
 * its constructor. Extension lookups of type 7 are unwrapped by CreateExtensionLookup into the
 * lookup type they carry, which reuses the same subtable readers through IntPtr constructors.
 */
using System;
using TU=GrapeCity.Documents.Text.OpenTypeTableUtil;
namespace GrapeCity.Documents.Text
{
	// OpenType.pdf: 2.2 GSUB - Glyph Substitution
	// https://docs.microsoft.com/en-us/typography/opentype/spec/gsub
	class GsubTable:IFontTable
	{
		// コンストラクタ引数 p は GSUBテーブル先頭アドレス
		internal unsafe GsubTable(byte* p)
		{
			// The header offsets at p+4, p+6 and p+8 are all relative to the table start p, so
			// each is added to p itself and not to a moving cursor.
			_scriptList=TU.ReadScriptList(p+BE.ReadUSHORT_Int(p+4));
			_featureList=TU.ReadFeatureList(p+BE.ReadUSHORT_Int(p+6));
			// Each offset comes from a fixed header position, so the three reads do not depend on
			// one another's order.
			ReadLookupList(p+BE.ReadUSHORT_Int(p+8));
		}

		private readonly TU.ScriptTable[] _scriptList;
		private readonly TU.FeatureTable[] _featureList;
		/// <summary>
		/// Not readonly because ReadLookupList assigns it outside the constructor body; its index i
		/// is the index that SubstLookup.LookupListIndex values refer to.
		/// </summary>
		private TU.LookupTable[] _lookupList;

		/// <summary>
		/// The arrays are handed out as stored, so a caller that writes into one changes what this
		/// table holds.
		/// </summary>
		public TU.ScriptTable[] ScriptList
			=> _scriptList;

		public TU.FeatureTable[] FeatureList
			=> _featureList;

		public TU.LookupTable[] LookupList
			=> _lookupList;

		private unsafe void ReadLookupList(byte* p)
		{
			// cnt is the lookup count; the offset array follows it, and an empty list gives an
			// empty array.
			int cnt=BE.ReadUSHORT_Int(p);
			_lookupList=new TU.LookupTable[cnt];
			// b keeps the list start because p moves through the offset array while every lookup
			// offset is measured from the list start.
			byte* b=p;
			p+=2;

			for(int i=0;i<cnt;i++)
			{
				byte* p2=b+BE.ReadUSHORT_Int(p);
				TU.LookupTable lookup=null;

				// The first value of a lookup table is its lookup type; any value outside 1 to 8
				// matches no case and leaves lookup null.
				switch(BE.ReadUSHORT_Int(p2))
				{
					case 1:
						lookup=new LookupTableType1(p2);
						break;
					case 2:
						lookup=new LookupTableType2(p2);
						break;
					case 3:
						lookup=new LookupTableType3(p2);
						break;
					case 4:
						lookup=new LookupTableType4(p2);
						break;
					case 5:
						lookup=new LookupTableType5(p2);
						break;
					case 6:
						lookup=new LookupTableType6(p2);
						break;
					case 7:
						// Type 7 is an extension wrapper, so CreateExtensionLookup is used instead
						// of a direct constructor to return the lookup the wrapper points to.
						lookup=CreateExtensionLookup(p2);
						break;
					case 8:
						lookup=new LookupTableType8(p2);
						break;
				}

				// The slot is written even when lookup is null so positions stay aligned with
				// LookupListIndex values; if lookup 2 had type 9, _lookupList[2] is null and
				// lookup 3 still lands at index 3.
				_lookupList[i]=lookup;

				p+=2;
			}
		}

		private static unsafe TU.LookupTable CreateExtensionLookup(
			byte* p)
		{
			// Building LookupTableType7 gathers the absolute address of every wrapped subtable and
			// the extension type they share, which the switch uses to build the real lookup with
			// the wrapper's flags and mark filtering set.
			var l7=new LookupTableType7(p);
			var t=l7.ExtensionLookupType;
			TU.LookupTable l=null;

			// There is no case 7, so an extension that names another extension, an unknown type,
			// or a type left at its initial -1 matches nothing.
			switch(t)
			{
				case 1:
					l=new LookupTableType1(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 2:
					l=new LookupTableType2(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 3:
					l=new LookupTableType3(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 4:
					l=new LookupTableType4(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 5:
					l=new LookupTableType5(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 6:
					l=new LookupTableType6(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
				case 8:
					l=new LookupTableType8(l7.SubtablePointers,
						l7.Flags,l7.MarkFilteringSet);
					break;
			}

			// Falling back to l7 means this path never returns null, unlike an unknown type in
			// ReadLookupList.
			return l??l7;
		}

		/******** Lookup Type 1: Single Substitution ********/

		public class LookupTableType1:TU.LookupTable
		{
			/// <summary>
			/// Not readonly because ReadSubtables or the IntPtr constructor fills it, not a field
			/// initializer.
			/// </summary>
			private SingleSubstitution[] _subtables;

			/// <summary>
			/// Reads a lookup in place; this constructor adds no work of its own, so in this path
			/// _subtables is set only through the ReadSubtables override.
			/// </summary>
			internal unsafe LookupTableType1(byte* p)
				:base(p,1)
			{
			}

			/// <summary>
			/// Used for extension lookups: the pointers already hold absolute subtable addresses,
			/// so no offset base is added, and the flags and mark filtering set come from the
			/// extension wrapper.
			/// </summary>
			internal unsafe LookupTableType1(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(1,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new SingleSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			/// <summary>
			/// Each subtable offset is relative to offsetBase, the lookup table start, while p
			/// walks the offset array two bytes at a time; a subtableCount of 0 gives an empty
			/// array.
			/// </summary>
			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new SingleSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			/// <summary>
			/// Formats 1 and 2 get full readers; any other format becomes a bare SingleSubstitution
			/// that records only its number, so an unknown format does not stop parsing.
			/// </summary>
			private static unsafe SingleSubstitution ReadSubtable(byte* p)
			{
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new SingleSubstitutionFormat1(p);
					case 2:
						return new SingleSubstitutionFormat2(p);
					default:
						return new SingleSubstitution(substFormat);
				}
			}

			public SingleSubstitution[] Subtables
				=> _subtables;
		}

		/// <summary>
		/// Base of the single substitution formats; it is created directly only for format numbers
		/// that have no reader.
		/// </summary>
		public class SingleSubstitution
		{
			private readonly int _substFormat;

			internal SingleSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class SingleSubstitutionFormat1:SingleSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly int _deltaGlyphID;

			internal unsafe SingleSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : SingleSubst
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// Read with ReadSHORT_Int, unlike the other fields here, so the stored delta may
				// be negative.
				_deltaGlyphID=BE.ReadSHORT_Int(p+4); //p+4 : DeltaGlyphID
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public int DeltaGlyphID
				=> _deltaGlyphID;
		}

		public class SingleSubstitutionFormat2:SingleSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _substitutes;

			internal unsafe SingleSubstitutionFormat2(byte* p)
				:base(2)
			{
				// p : SingleSubst
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// The count is compared with the coverage because Substitutes[i] pairs with the
				// i-th covered glyph; if the Err call returns, the array is still sized by gc and
				// not by the coverage.
				int gc=BE.ReadUSHORT_Int(p+4); //p+4 : GlyphCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				// Skips SubstFormat, the Coverage offset and GlyphCount, two bytes each, to reach
				// the substitute glyphs, which are stored inline and not by offset.
				p+=6;
				_substitutes=new ushort[gc];

				for(int i=0;i<gc;i++)
				{
					_substitutes[i]=BE.ReadUSHORT(p);
					p+=2;
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public ushort[] Substitutes
				=> _substitutes;
		}

		/******** Lookup Type 2: Multiple Substitution ********/

		public class LookupTableType2:TU.LookupTable
		{
			/// <summary>
			/// Filled the same way as in LookupTableType1, by ReadSubtables or the IntPtr
			/// constructor.
			/// </summary>
			private MultipleSubstitution[] _subtables;

			internal unsafe LookupTableType2(byte* p)
				:base(p,2)
			{
			}

			/// <summary>
			/// Extension path: each pointer is already an absolute subtable address.
			/// </summary>
			internal unsafe LookupTableType2(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(2,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new MultipleSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new MultipleSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					// Subtable offsets count from the lookup table start offsetBase, not from the
					// offset array.
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe MultipleSubstitution ReadSubtable(byte* p)
			{
				// Only format 1 has a reader; other numbers are kept as a bare
				// MultipleSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new MultipleSubstitutionFormat1(p);
					default:
						return new MultipleSubstitution(substFormat);
				}
			}

			public MultipleSubstitution[] Subtables
				=> _subtables;
		}

		public class MultipleSubstitution
		{
			private readonly int _substFormat;

			internal MultipleSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class MultipleSubstitutionFormat1:MultipleSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[][] _sequences;

			internal unsafe MultipleSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : MultipleSubst
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// Sequences[i] belongs to the i-th covered glyph, which is why the count is
				// checked against the coverage.
				int gc=BE.ReadUSHORT_Int(p+4); //p+4 : SequenceCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				// b keeps the subtable start because each Sequence offset is relative to it while
				// p moves on.
				byte* b=p;
				p+=6;
				_sequences=new ushort[gc][];

				for(int i=0;i<gc;i++)
				{
					// A Sequence is a count followed by that many glyphs; a count of 2 followed by
					// g1 and g2 gives Sequences[i] = {g1, g2}, and a count of 0 gives an empty
					// array.
					byte* p2=b+BE.ReadUSHORT_Int(p);
					p+=2;

					int gc2=BE.ReadUSHORT_Int(p2); // GlyphCount
					var s=new ushort[gc2];
					_sequences[i]=s;
					p2+=2;

					for(int j=0;j<gc2;j++)
					{
						s[j]=BE.ReadUSHORT(p2);
						p2+=2;
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public ushort[][] Sequences
				=> _sequences;
		}


		/******** Lookup Type 3: Alternate Substitution ********/

		public class LookupTableType3:TU.LookupTable
		{
			private AlternateSubstitution[] _subtables;

			internal unsafe LookupTableType3(byte* p)
				:base(p,3)
			{
			}

			/// <summary>
			/// Extension path: the pointers are absolute addresses taken from a type 7 wrapper.
			/// </summary>
			internal unsafe LookupTableType3(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(3,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new AlternateSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new AlternateSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe AlternateSubstitution ReadSubtable(byte* p)
			{
				// Only format 1 has a reader; other format numbers become a bare
				// AlternateSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new AlternateSubstitutionFormat1(p);
					default:
						return new AlternateSubstitution(
							substFormat);
				}
			}

			public AlternateSubstitution[] Subtables
				=> _subtables;
		}

		public class AlternateSubstitution
		{
			private readonly int _substFormat;

			internal AlternateSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class AlternateSubstitutionFormat1:AlternateSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[][] _alternateSets;

			internal unsafe AlternateSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : AlternateSubst
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// AlternateSets[i] belongs to the i-th covered glyph, so the set count is checked
				// against the coverage.
				int gc=BE.ReadUSHORT_Int(p+4); //p+4 : AlternateSetCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				byte* b=p;
				p+=6;
				_alternateSets=new ushort[gc][];

				for(int i=0;i<gc;i++)
				{
					// Each alternate set has the same shape as a Sequence, a count followed by
					// glyphs, and its offset is relative to the subtable start b.
					byte* p2=b+BE.ReadUSHORT_Int(p);
					p+=2;

					int gc2=BE.ReadUSHORT_Int(p2); // GlyphCount
					var s=new ushort[gc2];
					_alternateSets[i]=s;
					p2+=2;

					for(int j=0;j<gc2;j++)
					{
						s[j]=BE.ReadUSHORT(p2);
						p2+=2;
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public ushort[][] AlternateSets
				=> _alternateSets;
		}


		/******** Lookup Type 4: Ligature Substitution ********/

		public class LookupTableType4:TU.LookupTable
		{
			private LigatureSubstitution[] _subtables;

			internal unsafe LookupTableType4(byte* p)
				:base(p,4)
			{
			}

			/// <summary>
			/// Extension path: the pointers are absolute, so no offset base applies.
			/// </summary>
			internal unsafe LookupTableType4(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(4,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new LigatureSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new LigatureSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe LigatureSubstitution ReadSubtable(byte* p)
			{
				// Only format 1 has a reader; other format numbers become a bare
				// LigatureSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new LigatureSubstitutionFormat1(p);
					default:
						return new LigatureSubstitution(
							substFormat);
				}
			}

			public LigatureSubstitution[] Subtables
				=> _subtables;
		}

		public class LigatureSubstitution
		{
			private readonly int _substFormat;

			internal LigatureSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class LigatureSubstitutionFormat1:LigatureSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly Ligature[][] _ligatureSets;

			internal unsafe LigatureSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : LigatureSubst
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// LigatureSets[i] belongs to the i-th covered glyph, so the set count is checked
				// against the coverage.
				int gc=BE.ReadUSHORT_Int(p+4);
					//p+4 : LigSetCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				_ligatureSets=new Ligature[gc][];

				byte* b=p;
				p+=6;

				for(int i=0;i<gc;i++)
				{
					// The LigatureSet offset is relative to the subtable start b, while the
					// Ligature offsets inside the set are relative to the set start p2.
					byte* p2=b+BE.ReadUSHORT_Int(p);
					p+=2; // LigSetOffset
					int gc2=BE.ReadUSHORT_Int(p2);
						// p2 : LigSet
						// p2+0 : LigatureCount
					var ligs=new Ligature[gc2];
					_ligatureSets[i]=ligs;

					for(int j=0;j<gc2;j++)
					{
						byte* p3=p2+BE.ReadUSHORT_Int(
							p2,2+j*2); // p2+2 : LigatureOffsets[j]
						// The i-th covered glyph is passed because a Ligature record does not
						// store its own first component.
						ligs[j]=new Ligature(p3,_coverage.Glyphs[i]);
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public Ligature[][] LigatureSets
				=> _ligatureSets;
		}

		public class Ligature
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _components;
			private readonly ushort _ligGlyph;

			/// <summary>
			/// firstCompID is the covered glyph that owns this Ligature's set, and it becomes
			/// Components[0].
			/// </summary>
			internal unsafe Ligature(byte* p,ushort firstCompID)
			{
				// p : Ligature
				_ligGlyph=BE.ReadUSHORT(p); // p+0 : LigGlyph

				// CompCount includes the first component, so only CompCount-1 glyphs follow from
				// p+4 on. With CompCount 3 and covered glyph 40, the loop reads g1 at p+4 and g2
				// at p+6, giving {40, g1, g2}.
				int compCnt=BE.ReadUSHORT_Int(p+2);
					// p+2 : CompCount

				_components=new ushort[compCnt];
				p+=4;
				_components[0]=firstCompID;

				for(int i=1;i<compCnt;i++)
				{
					_components[i]=BE.ReadUSHORT(p);
					p+=2;
				}
			}

			public ushort[] Components
				=> _components;

			public ushort LigGlyph
				=> _ligGlyph;
		}

		/******** Lookup Type 5: Contextual Substitution ********/

		public class LookupTableType5:TU.LookupTable
		{
			private ContextualSubstitution[] _subtables;

			internal unsafe LookupTableType5(byte* p)
				:base(p,5)
			{
			}

			/// <summary>
			/// Extension path: the pointers are absolute addresses from a type 7 wrapper.
			/// </summary>
			internal unsafe LookupTableType5(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(5,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new ContextualSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new ContextualSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe ContextualSubstitution ReadSubtable(byte* p)
			{
				// Three formats have readers; any other number is kept as a bare
				// ContextualSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new ContextualSubstitutionFormat1(p);
					case 2:
						return new ContextualSubstitutionFormat2(p);
					case 3:
						return new ContextualSubstitutionFormat3(p);
					default:
						return new ContextualSubstitution(
							substFormat);
				}
			}

			public ContextualSubstitution[] Subtables
				=> _subtables;
		}

		public class ContextualSubstitution
		{
			private readonly int _substFormat;

			internal ContextualSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class ContextualSubstitutionFormat1:ContextualSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly SubRule[][] _subRuleSets;

			internal unsafe ContextualSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : ContextSubstFormat1
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// SubRuleSets[i] belongs to the i-th covered glyph, so the set count is checked
				// against the coverage.
				int gc=BE.ReadUSHORT_Int(p+4); // p+4 : SubRuleSetCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				_subRuleSets=new SubRule[gc][];
				byte* b=p;
				p+=6;

				for(int i=0;i<gc;i++)
				{
					// The SubRuleSet offset is relative to the subtable start b; SubRule offsets
					// inside it are relative to the set start p2.
					byte* p2=b+BE.ReadUSHORT_Int(p);
					p+=2; // SubRuleSetOffset
					int gc2=BE.ReadUSHORT_Int(p2); // p2 : SubRuleSet
						// p2+0 : SubRuleCount
					SubRule[] rules=new SubRule[gc2];
					_subRuleSets[i]=rules;

					for(int j=0;j<gc2;j++)
					{
						byte* p3=p2+BE.ReadUSHORT_Int(p2,
							2+j*2);
							// p2+2 : SubRuleOffsets[j]
						rules[j]=new SubRule(p3,_coverage.Glyphs[i]);
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public SubRule[][] SubRuleSets
				=> _subRuleSets;
		}

		public class ContextualSubstitutionFormat2:ContextualSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly SubClassRule[][] _subClassSets;
			private readonly TU.ClassDefTable _classDef;

			internal unsafe ContextualSubstitutionFormat2(byte* p)
				:base(2)
			{
				// p : ContextSubstFormat2
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				_classDef=new TU.ClassDefTable(p+
					BE.ReadUSHORT_Int(p+4),false); // p+4 : ClassDef
				// Unlike format 1, this count is not compared with the coverage, because the sets
				// are indexed by class value and not by coverage index.
				int gc=BE.ReadUSHORT_Int(p+6); // p+6 : SubClassSetCnt

				_subClassSets=new SubClassRule[gc][];
				byte* b=p;
				p+=8;

				for(int i=0;i<gc;i++)
				{
					int offset=BE.ReadUSHORT_Int(p);
						// p+8 : SubClassSetOffsets[i]
					p+=2;

					// A zero offset means no rule starts with class i; that slot stays null, so
					// callers must expect null entries and not just empty arrays.
					if(offset!=0)
					{
						byte* p2=b+offset;
						int gc2=BE.ReadUSHORT_Int(p2);
							// p2 : SubClassSet
							// p2+0 : SubClassRuleCnt
						SubClassRule[] rules=new SubClassRule[gc2];
						_subClassSets[i]=rules;

						for(int j=0;j<gc2;j++)
						{
							byte* p3=p2+BE.ReadUSHORT_Int(
								p2,2+j*2); // p2+2 : SubClassRuleOffsets[j]
							// The set index i is the class of the first input glyph, so it is
							// passed as the first input class.
							rules[j]=new SubClassRule(p3,(ushort)i);
						}
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public SubClassRule[][] SubClassSets
				=> _subClassSets;

			public TU.ClassDefTable ClassDef
				=> _classDef;
		}

		public class ContextualSubstitutionFormat3:ContextualSubstitution
		{
			private readonly TU.CoverageTable[] _coverages;
			private readonly SubstLookup[] _substLookups;

			internal unsafe ContextualSubstitutionFormat3(byte* p)
				:base(3)
			{
				// p : ContextSubstFormat3
				int gc=BE.ReadUSHORT_Int(p+2); // p+2 : GlyphCount
				// The coverage count gives one coverage per input position; SubstCount is the
				// number of four-byte records that follow.
				int gc2=BE.ReadUSHORT_Int(p+4); // p+4 : SubstCount

				_coverages=new TU.CoverageTable[gc];
				_substLookups=new SubstLookup[gc2];

				// coverageはSubstLookupより先に処理する
				byte* b=p;
				p+=6;

				// The records come right after the coverage offsets, so p must be past them first.
				// With GlyphCount 2 and SubstCount 1, the offsets sit at p+6 and p+8 and the
				// record fills p+10 to p+13.
				for(int i=0;i<gc;i++)
				{
					_coverages[i]=new TU.CoverageTable(
						b+BE.ReadUSHORT_Int(p));
					p+=2; // p+6 : CoverageOffsets[i]
				}

				for(int i=0;i<gc2;i++)
				{
					// Each SubstLookup reads four bytes and moves p forward, so the records are
					// read back to back with no offset array.
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public TU.CoverageTable[] Coverages
				=> _coverages;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		public class SubRule
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _inputs;
			private readonly SubstLookup[] _substLookups;

			internal unsafe SubRule(byte* p,ushort firstInput)
			{
				// p : SubRule
				int gc=BE.ReadUSHORT_Int(p);
					// p+0 : GlyphCount
				int gc2=BE.ReadUSHORT_Int(p+2);
					// p+2 : SubstCount
				_inputs=new ushort[gc];
				_substLookups=new SubstLookup[gc2];

				// GlyphCount includes the first input, which is not stored. With GlyphCount 3 and
				// SubstCount 1, glyphs are read at p+4 and p+6 and the record starts at p+8.
				p+=4;
				_inputs[0]=firstInput;

				// inputsを先に処理しておく
				for(int i=1;i<gc;i++)
				{
					_inputs[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				for(int i=0;i<gc2;i++)
				{
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public ushort[] Inputs
				=> _inputs;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		public class SubClassRule
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _inputClasses;
			private readonly SubstLookup[] _substLookups;

			internal unsafe SubClassRule(byte* p,ushort firstClass)
			{
				// p : SubClassRule
				int gc=BE.ReadUSHORT_Int(p);
					// p+0 : GlyphCount
				int gc2=BE.ReadUSHORT_Int(p+2);
					// p+2 : SubstCount
				_inputClasses=new ushort[gc];
				// Same layout as SubRule, but the values are class numbers from the format 2
				// ClassDef rather than glyph IDs.
				_substLookups=new SubstLookup[gc2];

				p+=4;
				// firstClass is the class set index chosen in ContextualSubstitutionFormat2, not a
				// glyph.
				_inputClasses[0]=firstClass;

				for(int i=1;i<gc;i++)
				{
					_inputClasses[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				for(int i=0;i<gc2;i++)
				{
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public ushort[] InputClasses
				=> _inputClasses;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		/******** Lookup Type 6: Chaining Contextual Substitution ********/

		public class LookupTableType6:TU.LookupTable
		{
			private ChainingContextualSubstitution[] _subtables;

			internal unsafe LookupTableType6(byte* p)
				:base(p,6)
			{
			}

			/// <summary>
			/// Extension path: the pointers are absolute addresses from a type 7 wrapper.
			/// </summary>
			internal unsafe LookupTableType6(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(6,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new ChainingContextualSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new ChainingContextualSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe ChainingContextualSubstitution ReadSubtable(
				byte* p)
			{
				// Three formats have readers; other numbers become a bare
				// ChainingContextualSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new ChainingContextualSubstitutionFormat1(p);
					case 2:
						return new ChainingContextualSubstitutionFormat2(p);
					case 3:
						return new ChainingContextualSubstitutionFormat3(p);
					default:
						return new ChainingContextualSubstitution(
							substFormat);
				}
			}

			public ChainingContextualSubstitution[] Subtables
				=> _subtables;
		}

		public class ChainingContextualSubstitution
		{
			private readonly int _substFormat;

			internal ChainingContextualSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class ChainingContextualSubstitutionFormat1
			:ChainingContextualSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly ChainSubRule[][] _chainSubSets;

			internal unsafe ChainingContextualSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : ChainContextSubstFormat1
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// ChainSubSets[i] belongs to the i-th covered glyph, so the set count is checked
				// against the coverage.
				int gc=BE.ReadUSHORT_Int(p+4); // p+4 : ChainSubRuleSetCount

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				_chainSubSets=new ChainSubRule[gc][];
				byte* b=p;
				p+=6;

				for(int i=0;i<gc;i++)
				{
					// The set offset counts from the subtable start b, while rule offsets inside
					// the set count from the set start p2.
					byte* p2=b+BE.ReadUSHORT_Int(p);
					p+=2; // ChainSubRuleSetOffset
					int gc2=BE.ReadUSHORT_Int(p2); // p2 : ChainSubRuleSet
						// p2+0 : ChainSubRuleCount
					ChainSubRule[] rules=new ChainSubRule[gc2];
					_chainSubSets[i]=rules;

					for(int j=0;j<gc2;j++)
					{
						byte* p3=p2+BE.ReadUSHORT_Int(
							p2,2+j*2);
							// p2+2 : ChainSubRuleOffsets[j]
						rules[j]=new ChainSubRule(p3,_coverage.Glyphs[i]);
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public ChainSubRule[][] ChainSubSets
				=> _chainSubSets;
		}

		public class ChainingContextualSubstitutionFormat2
			:ChainingContextualSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly ChainSubClassRule[][] _chainSubSets;
			private readonly TU.ClassDefTable _backtrackClassDef;
			private readonly TU.ClassDefTable _inputClassDef;
			private readonly TU.ClassDefTable _lookaheadClassDef;

			internal unsafe ChainingContextualSubstitutionFormat2(byte* p)
				:base(2)
			{
				// p : ChainContextSubstFormat2
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				// Three separate class definitions are read because backtrack, input and lookahead
				// glyphs are each classified by their own table.
				_backtrackClassDef=new TU.ClassDefTable(p+
					BE.ReadUSHORT_Int(p+4),false);
					// p+4 : BacktrackClassDef
				_inputClassDef=new TU.ClassDefTable(p+
					BE.ReadUSHORT_Int(p+6),false);
					// p+6 : InputClassDef
				_lookaheadClassDef=new TU.ClassDefTable(p+
					BE.ReadUSHORT_Int(p+8),false);
					// p+8 : LookaheadClassDef
				int gc=BE.ReadUSHORT_Int(p+10);
					// p+10 : ChainSubClassSetCnt

				_chainSubSets=new ChainSubClassRule[gc][];
				byte* b=p;
				p+=12;

				for(int i=0;i<gc;i++)
				{
					int offset=BE.ReadUSHORT_Int(p);
						// p+12 : ChainSubClassSetOffsets[i]
					p+=2;

					// A zero offset leaves ChainSubSets[i] null, meaning no rule starts with input
					// class i.
					if(offset!=0)
					{
						byte* p2=b+offset;
						int gc2=BE.ReadUSHORT_Int(p2);
							// p2 : ChainSubClassSet
							// p2+0 : ChainSubClassRuleCnt
						ChainSubClassRule[] rules=new ChainSubClassRule[gc2];
						_chainSubSets[i]=rules;

						for(int j=0;j<gc2;j++)
						{
							// The set index i, the first input class, is passed on because
							// ChainSubClassRule does not store its first input class.
							byte* p3=p2+BE.ReadUSHORT_Int(
								p2,2+j*2);
								// p2+2 : ChainSubClassRuleOffsets[j]
							rules[j]=new ChainSubClassRule(p3,(ushort)i);
						}
					}
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public ChainSubClassRule[][] ChainSubSets
				=> _chainSubSets;

			public TU.ClassDefTable BacktrackClassDef
				=> _backtrackClassDef;

			public TU.ClassDefTable InputClassDef
				=> _inputClassDef;

			public TU.ClassDefTable LookaheadClassDef
				=> _lookaheadClassDef;
		}

		public class ChainingContextualSubstitutionFormat3
			:ChainingContextualSubstitution
		{
			private readonly TU.CoverageTable[] _backtrackCoverages;
			private readonly TU.CoverageTable[] _inputCoverages;
			private readonly TU.CoverageTable[] _lookaheadCoverages;
			private readonly SubstLookup[] _substLookups;

			internal unsafe ChainingContextualSubstitutionFormat3(byte* p)
				:base(3)
			{
				// p : ChainContextSubstFormat3
				int gc=BE.ReadUSHORT_Int(p+2);
					// p+2 : BacktrackGlyphCount
				byte* b=p;
				// Unlike the other formats, there is no Coverage field before the counts: the
				// backtrack count is at p+2 and its offsets start at p+4.
				p+=4;

				// The three arrays and the records are packed one after another, so the cursor p
				// carries over between loops. With one backtrack, two input and zero lookahead
				// coverages, the input count is at p+6, the input offsets at p+8 and p+10, the
				// lookahead count at p+12, SubstCount at p+14 and the records from p+16.
				TU.CoverageTable[] coverages=new TU.CoverageTable[gc];
				_backtrackCoverages=coverages;

				int gc2;

				// coverageはSubstLookupより先に処理する。
				for(int i=0;i<gc;i++)
				{
					coverages[i]=new TU.CoverageTable(
						b+BE.ReadUSHORT_Int(p));
					p+=2; // BacktrackCoverageOffsets[i]
				}

				// gc is reused for each count, while gc2 is kept for the record count alone.
				gc=BE.ReadUSHORT_Int(p); // InputGlyphCount
				coverages=new TU.CoverageTable[gc];
				_inputCoverages=coverages;

				p+=2;

				for(int i=0;i<gc;i++)
				{
					// Coverage offsets in every group are relative to the subtable start b and not
					// to the cursor.
					coverages[i]=new TU.CoverageTable(
						b+BE.ReadUSHORT_Int(p));
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p); // LookaheadGlyphCount
				coverages=new TU.CoverageTable[gc];
				_lookaheadCoverages=coverages;

				p+=2;

				for(int i=0;i<gc;i++)
				{
					coverages[i]=new TU.CoverageTable(
						b+BE.ReadUSHORT_Int(p));
					p+=2;
				}

				// After the lookahead loop p points at SubstCount, so the records follow it
				// directly.
				gc2=BE.ReadUSHORT_Int(p);

				// p : SubstLookupCount
				_substLookups=new SubstLookup[gc2];
				p+=2;

				for(int i=0;i<gc2;i++)
				{
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public TU.CoverageTable[] BacktrackCoverages
				=> _backtrackCoverages;

			public TU.CoverageTable[] InputCoverages
				=> _inputCoverages;

			public TU.CoverageTable[] LookaheadCoverages
				=> _lookaheadCoverages;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		public class ChainSubRule
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _backtracks;
			private readonly ushort[] _inputs;
			private readonly ushort[] _lookaheads;
			private readonly SubstLookup[] _substLookups;

			internal unsafe ChainSubRule(byte* p,ushort firstInput)
			{
				// p : ChainSubRule
				int gc=BE.ReadUSHORT_Int(p);
					// p+0 : BacktrackGlyphCount
				_backtracks=new ushort[gc];
				// Backtrack glyphs are all stored, unlike inputs, whose first glyph comes from the
				// coverage.
				p+=2;

				// backtrack,inputs,lookaheads,substの順に処理する。

				for(int i=0;i<gc;i++)
				{
					_backtracks[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p);
					// p+2+backtrackGlyphCount*2 : InputGlyphCount
				_inputs=new ushort[gc];
				p+=2;
				// InputGlyphCount includes this first glyph, so the loop reads one glyph fewer
				// than the count.
				_inputs[0]=firstInput;

				for(int i=1;i<gc;i++)
				{
					_inputs[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p);
					// p+4+2*backtrackGlyphCount+2*(inputGlyphCount-1)
					// : LookaheadGlyphCount

				_lookaheads=new ushort[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_lookaheads[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				// With backtrack 1, input 2 and lookahead 1, SubstCount is at p+6+2+2+2, that is
				// p+12, and the records start at p+14.
				gc=BE.ReadUSHORT_Int(p);
					// p+6+2*backtrackGlyphCount+
					//2*(inputGlyphCount-1)+
					//2*LookaheadGlyphCount : SubstCount

				_substLookups=new SubstLookup[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public ushort[] Backtracks
				=> _backtracks;

			public ushort[] Inputs
				=> _inputs;

			public ushort[] Lookaheads
				=> _lookaheads;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		public class ChainSubClassRule
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort[] _backtrackClasses;
			private readonly ushort[] _inputClasses;
			private readonly ushort[] _lookaheadClasses;
			private readonly SubstLookup[] _substLookups;

			/// <summary>
			/// Same layout as ChainSubRule, but every value is a class number from the matching
			/// ClassDef.
			/// </summary>
			internal unsafe ChainSubClassRule(byte* p,ushort firstClass)
			{
				// p : ChainSubClassRule
				int gc=BE.ReadUSHORT_Int(p);
					// p+0 : BacktrackGlyphCount
				_backtrackClasses=new ushort[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_backtrackClasses[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p);
					// p+2+k*2 : InputGlyphCount
				_inputClasses=new ushort[gc];
				p+=2;

				// firstClass is the class set index from ChainingContextualSubstitutionFormat2.
				_inputClasses[0]=firstClass;

				for(int i=1;i<gc;i++)
				{
					_inputClasses[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p);
					// p+4+k*2+(m-1)*2 : LookaheadGlyphCount
				_lookaheadClasses=new ushort[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_lookaheadClasses[i]=BE.ReadUSHORT(p);
					p+=2;
				}

				gc=BE.ReadUSHORT_Int(p);
					// p+6+k*2+(m-1)*2+n*2 : SubstCount
				_substLookups=new SubstLookup[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_substLookups[i]=new SubstLookup(ref p);
				}
			}

			public ushort[] BacktrackClasses
				=> _backtrackClasses;

			public ushort[] InputClasses
				=> _inputClasses;

			public ushort[] LookaheadClasses
				=> _lookaheadClasses;

			public SubstLookup[] SubstLookups
				=> _substLookups;
		}

		/******** Lookup Type 7: Extension Substitution ********/

		private class LookupTableType7:TU.LookupTable
		{
			/// <summary>
			/// Holds absolute addresses into the font data, so they are only usable while that data
			/// stays at the same address.
			/// </summary>
			private IntPtr[] _subtablePointers;
			/// <summary>
			/// -1 means no subtable has been seen yet; a field initializer runs before the base
			/// constructor, so this value is in place for any ReadSubtables call made while the
			/// object is being built.
			/// </summary>
			private int _extensionLookupType=-1;

			internal unsafe LookupTableType7(byte* p)
				:base(p,7)
			{
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtablePointers=new IntPtr[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
						// SubtableOffsets[i]

					var format=BE.ReadUSHORT_Int(p2); // SubstFormat

					// Only extension format 1 is expected; any other value is reported through
					// Err.
					if(format!=1)
						Err.IncorrectPosFormat(format);

					// The first subtable fixes the extension type, and every later subtable is
					// compared with it, because one lookup is built from all of them in
					// CreateExtensionLookup.
					if(_extensionLookupType<0)
						_extensionLookupType=
							BE.ReadUSHORT_Int(p2+2); // ExtensionLookupType
					else if(_extensionLookupType!=
						BE.ReadUSHORT_Int(p2+2))
						Err.IncorrectLookupType(
							BE.ReadUSHORT_Int(p2+2));

					// The extension offset is read with ReadLONG and is relative to the extension
					// subtable p2, not to offsetBase; adding it gives the absolute address that
					// the IntPtr constructors use.
					_subtablePointers[i]=(IntPtr)(p2+BE.ReadLONG(p2+4));
						// ExtensionOffset

					p+=2;
				}
			}

			/// <summary>
			/// Stays -1 when no subtable was read, which CreateExtensionLookup treats as an
			/// unhandled type.
			/// </summary>
			internal int ExtensionLookupType
				=> _extensionLookupType;

			internal IntPtr[] SubtablePointers
				=> _subtablePointers;
		}

		/******** Lookup Type 8: ReverseChaining Substitution ********/

		public class LookupTableType8:TU.LookupTable
		{
			private ReverseChainingSubstitution[] _subtables;

			internal unsafe LookupTableType8(byte* p)
				:base(p,8)
			{
			}

			/// <summary>
			/// Extension path: the pointers are absolute addresses from a type 7 wrapper.
			/// </summary>
			internal unsafe LookupTableType8(IntPtr[] pointers,
				int flags,ushort markFilteringSet)
				:base(8,flags,markFilteringSet)
			{
				var cnt=pointers.Length;
				_subtables=new ReverseChainingSubstitution[cnt];

				for(int i=0;i<cnt;i++)
				{
					_subtables[i]=ReadSubtable((byte*)pointers[i]);
				}
			}

			protected override unsafe void ReadSubtables(byte* offsetBase,
				byte* p,int subtableCount)
			{
				_subtables=new ReverseChainingSubstitution[subtableCount];

				for(int i=0;i<subtableCount;i++)
				{
					var p2=offsetBase+BE.ReadUSHORT_Int(p);
					_subtables[i]=ReadSubtable(p2);
					p+=2;
				}
			}

			private static unsafe ReverseChainingSubstitution ReadSubtable(
				byte* p)
			{
				// Only format 1 has a reader; other format numbers become a bare
				// ReverseChainingSubstitution.
				var substFormat=BE.ReadUSHORT_Int(p);

				switch(substFormat)
				{
					case 1:
						return new ReverseChainingSubstitutionFormat1(p);
					default:
						return new ReverseChainingSubstitution(
							substFormat);
				}
			}

			public ReverseChainingSubstitution[] Subtables
				=> _subtables;
		}

		public class ReverseChainingSubstitution
		{
			private readonly int _substFormat;

			internal ReverseChainingSubstitution(int substFormat)
			{
				_substFormat=substFormat;
			}

			public int SubstFormat
				=> _substFormat;
		}

		public class ReverseChainingSubstitutionFormat1
			:ReverseChainingSubstitution
		{
			private readonly TU.CoverageTable _coverage;
			private readonly TU.CoverageTable[] _backtrackCoverages;
			private readonly TU.CoverageTable[] _lookaheadCoverages;
			private readonly ushort[] _substitutes;

			internal unsafe ReverseChainingSubstitutionFormat1(byte* p)
				:base(1)
			{
				// p : ReverseChainSingleSubstFormat1
				_coverage=new TU.CoverageTable(p+BE.ReadUSHORT_Int(p+2)); // p+2 : Coverage
				int gc=BE.ReadUSHORT_Int(p+4);
					// p+4 : BacktrackGlyphCount
				byte* p2=p;
				p+=6;

				TU.CoverageTable[] coverages=new TU.CoverageTable[gc];
				_backtrackCoverages=coverages;

				for(int i=0;i<gc;i++)
				{
					coverages[i]=new TU.CoverageTable(
						p2+BE.ReadUSHORT_Int(p));
					p+=2; // p+6 : BacktrackCoverageOffsets[j]
				}

				// The lookahead count follows the backtrack offsets directly, so p already points
				// at it.
				gc=BE.ReadUSHORT_Int(p); // LookaheadGlyphCount
				coverages=new TU.CoverageTable[gc];
				_lookaheadCoverages=coverages;

				p+=2;

				for(int i=0;i<gc;i++)
				{
					coverages[i]=new TU.CoverageTable(
						p2+BE.ReadUSHORT_Int(p));
					p+=2;
				}

				// Substitutes[i] replaces the i-th covered glyph, so its count is checked against
				// the coverage. With one backtrack and one lookahead coverage, this count is at
				// p+10 and the glyphs start at p+12.
				gc=BE.ReadUSHORT_Int(p);

				// 代替措置
				if(gc!=_coverage.GlyphCount)
					Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount,gc);

				_substitutes=new ushort[gc];
				p+=2;

				for(int i=0;i<gc;i++)
				{
					_substitutes[i]=BE.ReadUSHORT(p);
					p+=2;
				}
			}

			public TU.CoverageTable Coverage
				=> _coverage;

			public TU.CoverageTable[] BacktrackCoverages
				=> _backtrackCoverages;

			public TU.CoverageTable[] LookaheadCoverages
				=> _lookaheadCoverages;

			public ushort[] Substitutes
				=> _substitutes;
		}

		// ContextSubstFormat3,ChainContextSubstFormat3で使われるも
		// ので,ExtensionSubstFormat1とは異なり,独立したテーブルは，
		// 作られない
		// 構造体として定義して,GCを起こさないようにしている

		public struct SubstLookup
		{
			// TrueTypeのglyf indexは符号なし16ビット整数
			private readonly ushort _sequenceIndex;
			/// <summary>
			/// Both values are stored as ushort and widened to int by the properties.
			/// </summary>
			private readonly ushort _lookupListIndex;

			/// <summary>
			/// p is taken by ref and moved forward by 4, which lets callers read consecutive
			/// records in a plain loop without tracking their size.
			/// </summary>
			internal unsafe SubstLookup(ref byte* p)
			{
				// p+0 : SequenceIndex
				_sequenceIndex=BE.ReadUSHORT(p);
				_lookupListIndex=BE.ReadUSHORT(p+2);
					// p+2 : LookupListIndex
				p+=4;
			}

			/// <summary>
			/// SequenceIndex is a position in the matched input sequence, counting from zero.
			/// </summary>
			public int SequenceIndex
				=> _sequenceIndex;

			/// <summary>
			/// LookupListIndex indexes GsubTable.LookupList, whose entries can be null for lookup
			/// types that have no reader.
			/// </summary>
			public int LookupListIndex
				=> _lookupListIndex;
		}
	}
}
