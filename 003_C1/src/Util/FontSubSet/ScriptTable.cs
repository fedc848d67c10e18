using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A script of the script list: its default and language-specific language systems.
        /// </summary>
        internal class ScriptTable
        {
            public ScriptTable(ScriptTag tag, LangSysTable defaultLangSys, LangSysTable[] langSysList)
            {
                Tag = tag;
                DefaultLangSys = defaultLangSys;
                LangSysList = langSysList;
            }

            public ScriptTag Tag { get; private set; }
            /// <summary>The default language system, or null.</summary>
            public LangSysTable DefaultLangSys { get; private set; }
            public LangSysTable[] LangSysList { get; private set; }

            /// <summary>
            /// Reads the script list at offset.
            /// </summary>
            public static ScriptTable[] ReadList(long offset, BinaryReader br)
            {
                // The reader is not restored; when this returns it sits just after the last script
                // record.
                br.BaseStream.Position = offset;
                var scripts = new ScriptTable[br.ReadUInt16()];
                for (int i = 0; i < scripts.Length; i++)
                {
                    var tag = (ScriptTag)br.ReadUInt32();
                    long scriptOffset = offset + br.ReadUInt16();
                    // Saves the position of the next script record, because the script table lies
                    // elsewhere.
                    long oldPosition = br.BaseStream.Position;
                    br.BaseStream.Position = scriptOffset;
                    int defaultOffset = br.ReadUInt16();
                    var langSysList = new LangSysTable[br.ReadUInt16()];
                    for (int j = 0; j < langSysList.Length; j++)
                    {
                        var langTag = (LanguageTag)br.ReadUInt32();
                        // LangSysTable.Read restores the position, so the loop goes on with the
                        // next record.
                        langSysList[j] = LangSysTable.Read(langTag, scriptOffset + br.ReadUInt16(), br);
                    }
                    // An offset of 0 means the script has no default language system. It is read
                    // after the records, with tag 0.
                    var defaultLangSys = defaultOffset == 0 ? null : LangSysTable.Read(0, scriptOffset + defaultOffset, br);
                    scripts[i] = new ScriptTable(tag, defaultLangSys, langSysList);
                    // Back to the script list for the next record.
                    br.BaseStream.Position = oldPosition;
                }
                return scripts;
            }
        }
    }
}
