/*
 * Parses a read-only 'JSTF' table into a tree of scripts, language systems and priority records.
 * Each script may have a list of extender glyphs, a default language system and tagged language
 * systems. Each language system holds priority records. Each priority record lists GSUB and GPOS
 * lookup indices to enable or disable when shrinking or extending, plus optional lookup lists of
 * its own. Every offset is relative to the start of the structure that contains it, so each
 * constructor keeps a base pointer while it walks its record array. An absent optional part (zero
 * offset or zero count) leaves its field null.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
using GrapeCity.Documents.Text.OpenType;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class JustificationTable :IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private JstfScript[] _jstfScripts;

        //@C1IgnoreExcess
        public class JstfScript
        {
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _extenderGlyphs;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private JstfLangSys _defJstfLangSys;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private JstfLangSys[] _langSysArray;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ScriptTag _scriptTag;

            //@C1IgnoreNamespace
            internal unsafe JstfScript(byte* p, ScriptTag scriptTag)
            {
                // Layout: offset 0 points to the extender glyph table, offset 2 to the default
                // language system, offset 4 holds the record count, and 6-byte records start at
                // offset 6.
                _scriptTag = scriptTag;
                int offset = BE.ReadUSHORT_Int(p);
                // A zero offset means there is no extender table, and ExtenderGlyphs stays null.
                if (offset != 0)
                    ReadExtenderGlyphs(p + offset);
                offset = BE.ReadUSHORT_Int(p + 2);
                // The offset is read as unsigned, so this test equals a non-zero check. When
                // absent, DefJstfLangSys stays null.
                if (offset > 0)
                    _defJstfLangSys=new JstfLangSys(p+offset,LangSysTag.Default);

                // With a count of zero, LangSysArray stays null rather than an empty array, so
                // callers must test for null.
                int langSysCount = BE.ReadUSHORT_Int(p + 4);
                if (langSysCount > 0)
                {
                    _langSysArray = new JstfLangSys[langSysCount];

                    // The record offsets are relative to the script table's start, so pstart keeps
                    // that address while p advances through the records.
                    byte* pstart = p;
                    p += 6;
                    for (int i = 0; i < langSysCount; ++i)
                    {
                        // Each record is a 4-byte tag followed by a 2-byte offset. Record i lies
                        // at pstart + 6 + 6*i, so the first record's offset is read from pstart +
                        // 10.
                        LangSysTag tag = TU.LangSysTagFromValue(BE.ReadULONG(p));
                        _langSysArray[i] =
                            new JstfLangSys(pstart + BE.ReadUSHORT_Int(p + 4), tag);
                        // Records are 6 bytes apart: 4 for the tag plus 2 for the offset.
                        p += 6;
                    }
                }
            }

            //@C1IgnoreExcess
            public ScriptTag ScriptTag 
            { 
                get
                {
                    return _scriptTag;
                }
            }

            //@C1IgnoreExcess
            public ushort[] ExtenderGlyphs 
            { 
                get
                {
                    return _extenderGlyphs;
                }
            }

            //@C1IgnoreExcess
            public JstfLangSys DefJstfLangSys 
            { 
                get 
                {
                    return _defJstfLangSys;
                }
            }

            //@C1IgnoreExcess
            public JstfLangSys[] LangSysArray 
            { 
                get 
                {
                    return _langSysArray;
                }
            }

            private unsafe void ReadExtenderGlyphs(byte* p)
            {
                // The table is a count followed by that many 2-byte glyph ids. A zero count leaves
                // ExtenderGlyphs null.
                int extenderCount = BE.ReadUSHORT_Int(p);
                if (extenderCount > 0)
                {
                    _extenderGlyphs = new ushort[extenderCount];
                    p += 2;
                    for (int i = 0; i < extenderCount; ++i)
                    {
                        _extenderGlyphs[i] = BE.ReadUSHORT(p);
                        p += 2;
                    }
                }
            }
        }

        //@C1IgnoreExcess
        public class JstfLangSys
        {
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly LangSysTag _langSysTag;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private JstfPriority[] _jstfPriorities;

            //@C1IgnoreNamespace
            internal unsafe JstfLangSys(byte* p, LangSysTag langSysTag)
            {
                _langSysTag = langSysTag;
                // Layout: a count at offset 0, then 2-byte offsets from offset 2, each relative to
                // this language system's start. Unlike the script's record list, a zero count
                // gives an empty array rather than null.
                int priorityCount = BE.ReadUSHORT_Int(p);
                byte* pstart = p;
                p += 2;
                _jstfPriorities = new JstfPriority[priorityCount];
                for (int i = 0; i < priorityCount; ++i)
                {
                    // No zero test is made on these offsets. Each one is added directly to pstart.
                    _jstfPriorities[i] = new JstfPriority(pstart + BE.ReadUSHORT_Int(p));
                    p += 2;
                }
            }

            //@C1IgnoreExcess
            public LangSysTag LangSysTag 
            { 
                get
                {
                    return _langSysTag;
                }
            }

            //@C1IgnoreExcess
            public JstfPriority[] JstfPriorities 
            { 
                get
                {
                    return _jstfPriorities;
                }
            }
        }

        //@C1IgnoreExcess
        public class JstfPriority
        {
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _shrinkageEnableGSUB;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _shrinkageDisableGSUB;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _shrinkageEnableGPOS;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _shrinkageDisableGPOS;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private TU.LookupTable[] _shrinkageJstfMax;

            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _extensionEnableGSUB;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _extensionDisableGSUB;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _extensionEnableGPOS;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private ushort[] _extensionDisableGPOS;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private TU.LookupTable[] _extensionJstfMax;

            //@C1IgnoreNamespace
            internal unsafe JstfPriority(byte* p)
            {
                // The ten 2-byte offsets at 0 to 18 are all relative to this record's start; p
                // itself is never advanced. The order is shrinkage enable GSUB, disable GSUB,
                // enable GPOS, disable GPOS and shrinkage lookups, then the same five for
                // extension. Each zero offset leaves its field null.
                int offset = BE.ReadUSHORT_Int(p);
                if (offset != 0)
                    ReadModList(ref _shrinkageEnableGSUB, p + offset);

                offset = BE.ReadUSHORT_Int(p + 2);
                if (offset != 0)
                    ReadModList(ref _shrinkageDisableGSUB, p + offset);

                offset = BE.ReadUSHORT_Int(p + 4);
                if (offset != 0)
                    ReadModList(ref _shrinkageEnableGPOS, p + offset);

                offset = BE.ReadUSHORT_Int(p + 6);
                if (offset != 0)
                    ReadModList(ref _shrinkageDisableGPOS, p + offset);

                offset = BE.ReadUSHORT_Int(p + 8);
                // The record's own lookup list is parsed by GposTable's lookup-list reader, so it
                // is read in that format.
                if (offset != 0)
                    _shrinkageJstfMax = GposTable.ReadLookupList(p + offset);

                offset = BE.ReadUSHORT_Int(p + 10);
                if (offset != 0)
                    ReadModList(ref _extensionEnableGSUB, p + offset);

                offset = BE.ReadUSHORT_Int(p + 12);
                if (offset != 0)
                    ReadModList(ref _extensionDisableGSUB, p + offset);

                offset = BE.ReadUSHORT_Int(p + 14);
                if (offset != 0)
                    ReadModList(ref _extensionEnableGPOS, p + offset);

                offset = BE.ReadUSHORT_Int(p + 16);
                if (offset != 0)
                    ReadModList(ref _extensionDisableGPOS, p + offset);

                offset = BE.ReadUSHORT_Int(p + 18);
                if (offset != 0)
                    _extensionJstfMax = GposTable.ReadLookupList(p + offset);
            }
            
            //@C1IgnoreExcess
            public ushort[] ShrinkageEnableGSUB 
            { 
                get
                {
                    return _shrinkageEnableGSUB;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ShrinkageDisableGSUB 
            { 
                get
                {
                    return _shrinkageDisableGSUB;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ShrinkageEnableGPOS 
            { 
                get
                {
                    return _shrinkageEnableGPOS;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ShrinkageDisableGPOS 
            { 
                get
                {
                    return _shrinkageDisableGPOS;
                }
            }
            
            //@C1IgnoreExcess
            public TU.LookupTable[] ShrinkageJstfMax 
            { 
                get
                {
                    return _shrinkageJstfMax;
                }
            }

            //@C1IgnoreExcess
            public ushort[] ExtensionEnableGSUB 
            { 
                get
                {
                    return _extensionEnableGSUB;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ExtensionDisableGSUB 
            { 
                get
                {
                    return _extensionDisableGSUB;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ExtensionEnableGPOS 
            { 
                get
                {
                    return _extensionEnableGPOS;
                }
            }
            
            //@C1IgnoreExcess
            public ushort[] ExtensionDisableGPOS 
            { 
                get
                {
                    return _extensionDisableGPOS;
                }
            }
            
            //@C1IgnoreExcess
            public TU.LookupTable[] ExtensionJstfMax 
            { 
                get
                {
                    return _extensionJstfMax;
                }
            }

            /// <summary>
            /// A modification list is a count followed by that many 2-byte lookup indices. The
            /// field is passed by ref so the static helper can assign it. A present list with a
            /// count of zero becomes an empty array, whereas an absent one stays null.
            /// </summary>
            private static unsafe void ReadModList(ref ushort[] modList, byte* p)
            {
                int lookupCount = BE.ReadUSHORT_Int(p);
                modList = new ushort[lookupCount];
                p += 2;
                for (int i = 0; i < lookupCount; ++i)
                {
                    modList[i] = BE.ReadUSHORT(p);
                    p += 2;
                }
            }
        }

        internal unsafe JustificationTable(byte* p)
        {
            // The count at offset 4 follows the 4-byte version, which is not read. Script records
            // are 6 bytes each from offset 6: a 4-byte tag and a 2-byte offset relative to the
            // table start.
            int jstfScriptCount = BE.ReadUSHORT_Int(p + 4);

            // A zero script count gives an empty array, so JstfScripts is never null.
            _jstfScripts = new JstfScript[jstfScriptCount];
            byte* pstart = p;
            p += 6;
            for (int i = 0; i < jstfScriptCount; i++)
            {
                var tag = TU.ScriptTagFromValue(BE.ReadULONG(p));
                _jstfScripts[i] = new JstfScript(pstart + BE.ReadUSHORT_Int(p + 4), tag);
                p += 6;
            }
        }

        //@C1IgnoreExcess
        public JstfScript[] JstfScripts
        { 
            get
            {
                return _jstfScripts;
            }
        }
    }
}
