/*
 * Holds a fixed list of fonts and answers lookups over it by full name, family name, typographic
 * family name, file name and path. It also keeps three mutable side lists: fallback fonts,
 * fallback family names and EUDC fonts. ChooseFallbackFont combines them to pick a substitute font
 * for missing characters. It scans the fallback fonts first, then resolves each fallback family
 * name through FindFamilyName, and ranks every candidate with CalcFontDiffIndex. One lock object
 * guards the side lists in reader-writer mode, and also serves as a plain monitor around the
 * lazily filled family-name cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// The fonts passed to the constructor form the searchable set, reached through the base
    /// class's Items. Only the fallback and EUDC lists can change after construction.
    /// </summary>
    class SystemFontCollection : ReadOnlyCollection<Font>, IFontCollection
    {
        /// <summary>
        /// Read and write modes guard _fallbackFonts, _fallbackFontFamilies and _eudcFonts.
        /// NoRecursion means a thread already holding it must not enter it again. The family-name
        /// cache is guarded separately, by using this object with the C# lock statement.
        /// </summary>
        readonly System.Threading.ReaderWriterLockSlim _rwLock;
        /// <summary>
        /// Maps a requested family name to the fonts matching it. Entries are added on first lookup
        /// and never removed, and misses are stored as the shared empty array. Keys use the default
        /// case-sensitive comparer, so "Arial" and "arial" become separate entries.
        /// </summary>
        readonly Dictionary<string, Font[]> _lookup;

        /// <summary>
        /// Stays null until the first AppendFallbackFonts call, so readers must handle null.
        /// </summary>
        List<Font> _fallbackFonts;
        /// <summary>
        /// Keeps the list passed to the constructor by reference, so appends and removes here
        /// change that same list object.
        /// </summary>
        readonly List<string> _fallbackFontFamilies;
        /// <summary>
        /// Stays null until the first AppendEudcFonts call, like _fallbackFonts.
        /// </summary>
        List<Font> _eudcFonts;

        internal SystemFontCollection(IList<Font> list, List<string> fallbackFontFamilies) : base(list)
        {
            _rwLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.NoRecursion);
            _fallbackFontFamilies = fallbackFontFamilies;
            _lookup = new Dictionary<string, Font[]>();
        }

        public static bool NoSystemFonts { get; set; }

        public Font DefaultFont { get; set; }

        public Font[] GetFallbackFonts()
        {
            _rwLock.EnterReadLock();
            try
            {
                // ToArray gives the caller a snapshot that stays usable after the read lock is
                // released. When nothing was ever appended, it returns the shared empty array
                // instead of allocating.
                return _fallbackFonts?.ToArray() ?? FontCollection.EmptyFontArr;
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        public void AppendFallbackFonts(params Font[] fonts)
        {
            // A null or empty argument returns before the write lock is taken.
            if (fonts == null || fonts.Length == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                var list = _fallbackFonts;
                if (list == null)
                {
                    list = new List<Font>();
                    _fallbackFonts = list;
                }

                for (int i = 0; i < fonts.Length; i++)
                {
                    var font = fonts[i];
                    if (font == null)
                        continue;

                    // The count is read again for each incoming font, so fonts added earlier in
                    // this same call are checked too. A font passed twice is therefore stored
                    // once.
                    var n = list.Count;
                    bool duplicated = false;
                    for (int j = 0; j < n; j++)
                    {
                        // Duplicates are found by reference identity, not equality. Two distinct
                        // Font objects for the same file are both kept.
                        if (ReferenceEquals(list[j], font))
                        {
                            duplicated = true;
                            break;
                        }
                    }
                    if (!duplicated)
                        list.Add(font);
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public void RemoveFallbackFonts(params Font[] fonts)
        {
            if (fonts == null)
                return;

            int fontCount = fonts.Length;
            if (fontCount == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                var list = _fallbackFonts;
                if (list == null)
                    return;

                // Walks backwards so that RemoveAt only shifts entries that were already visited.
                // Append never stores the same reference twice, so each argument removes at most
                // one entry.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var loaded = list[i];
                    for (int j = 0; j < fontCount; j++)
                    {
                        if (ReferenceEquals(fonts[j], loaded))
                        {
                            list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public void ClearFallbackFonts()
        {
            _rwLock.EnterWriteLock();
            try
            {
                var list = _fallbackFonts;
                if (list == null)
                    return;

                // Empties the existing list but keeps the object, so _fallbackFonts stays non-null
                // from then on.
                list.Clear();
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public string[] GetFallbackFontFamilies()
        {
            _rwLock.EnterReadLock();
            try
            {
                // Returns a copy, so callers can enumerate it while other threads change the list.
                return _fallbackFontFamilies.ToArray();
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        public void AppendFallbackFontFamilies(params string[] fontFamilyNames)
        {
            if (fontFamilyNames == null || fontFamilyNames.Length == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                var familyNames = _fallbackFontFamilies;
                for (int i = 0; i < fontFamilyNames.Length; i++)
                {
                    var fontFamilyName = fontFamilyNames[i];
                    // Null or empty names are skipped, not stored.
                    if (string.IsNullOrEmpty(fontFamilyName))
                        continue;

                    var n = familyNames.Count;
                    bool duplicated = false;
                    for (int j = 0; j < n; j++)
                    {
                        // Names compare ordinally and ignore case, so appending "ARIAL" after
                        // "Arial" adds nothing, and the first spelling stays.
                        if (string.Compare(familyNames[j], fontFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            duplicated = true;
                            break;
                        }
                    }
                    if (!duplicated)
                        familyNames.Add(fontFamilyName);
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public void RemoveFallbackFontFamilies(params string[] fontFamilyNames)
        {
            if (fontFamilyNames == null)
                return;

            int familyNameCount = fontFamilyNames.Length;
            if (familyNameCount == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                var familyNames = _fallbackFontFamilies;
                // Iterates backwards for the same reason as RemoveFallbackFonts. The
                // case-insensitive comparison means removing "arial" also removes a stored
                // "Arial".
                for (int i = familyNames.Count - 1; i >= 0; i--)
                {
                    var loadedFamilyName = familyNames[i];
                    for (int j = 0; j < familyNameCount; j++)
                    {
                        if (string.Compare(fontFamilyNames[j], loadedFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            familyNames.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        public void ClearFallbackFontFamilies()
        {
            _rwLock.EnterWriteLock();
            try
            {
                var familyNames = _fallbackFontFamilies;
                // The list is not checked for null here, unlike the font lists. It relies on the
                // constructor having been given one.
                familyNames.Clear();
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Font[] GetEudcFonts()
        {
            _rwLock.EnterReadLock();
            try
            {
                return _eudcFonts?.ToArray() ?? FontCollection.EmptyFontArr;
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AppendEudcFonts(params Font[] fonts)
        {
            if (fonts == null || fonts.Length == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                // The list is created lazily on first append, exactly as for fallback fonts.
                var list = _eudcFonts;
                if (list == null)
                {
                    list = new List<Font>();
                    _eudcFonts = list;
                }

                for (int i = 0; i < fonts.Length; i++)
                {
                    var font = fonts[i];
                    if (font == null)
                        continue;

                    // Deduplication works per reference and includes fonts added earlier in this
                    // call, matching AppendFallbackFonts.
                    var n = list.Count;
                    bool duplicated = false;
                    for (int j = 0; j < n; j++)
                    {
                        if (ReferenceEquals(list[j], font))
                        {
                            duplicated = true;
                            break;
                        }
                    }
                    if (!duplicated)
                        list.Add(font);
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveEudcFonts(params Font[] fonts)
        {
            if (fonts == null)
                return;

            int fontCount = fonts.Length;
            if (fontCount == 0)
                return;

            _rwLock.EnterWriteLock();
            try
            {
                var list = _eudcFonts;
                if (list == null)
                    return;

                // Reverse iteration keeps unvisited indices valid while entries are removed.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var loaded = list[i];
                    for (int j = 0; j < fontCount; j++)
                    {
                        if (ReferenceEquals(fonts[j], loaded))
                        {
                            list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearEudcFonts()
        {
            _rwLock.EnterWriteLock();
            try
            {
                var list = _eudcFonts;
                if (list == null)
                    return;

                list.Clear();
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Does a linear scan of the fixed font set, with no lock, and returns the first font in
        /// list order whose full name matches, ignoring case. Returns null for a null or empty
        /// name, or when nothing matches.
        /// </summary>
        public Font FindFullName(string fullFontName)
        {
            if (!string.IsNullOrEmpty(fullFontName))
            {
                var list = Items;
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
                        return font;
                }
            }
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Font FindFullName(string fullFontName, string fontFileName)
        {
            // Both the full name and the file name must be non-empty. Otherwise the method returns
            // null without scanning.
            if (!string.IsNullOrEmpty(fullFontName) && !string.IsNullOrEmpty(fontFileName))
            {
                var list = Items;
                int n = list.Count;
                // The full name compares ordinally, but the file name goes through EqualFileName
                // with the current UI culture's CompareInfo. Results may therefore depend on the
                // thread's UI culture.
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0 &&
                        font.EqualFileName(fontFileName, compareInfo))
                    {
                        return font;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a family name to one font, preferring an exact bold and italic style match.
        /// When there is none, it picks from fixed fallback orders. Family members come from
        /// _lookup, or from one scan of Items that is then cached.
        /// </summary>
        public Font FindFamilyName(string fontFamilyName, bool bold = false, bool italic = false)
        {
            if (string.IsNullOrEmpty(fontFamilyName))
                return null;

            Font[] family;
            // This takes a monitor lock on the lock object, not a read lock. ChooseFallbackFont
            // can therefore call this while holding the read lock without re-entering the
            // NoRecursion reader-writer lock.
            lock (_rwLock)
            {
                if (!_lookup.TryGetValue(fontFamilyName, out family))
                {
                    var list = Items;
                    List<Font> sel = null;
                    for (int i = 0; i < list.Count; i++)
                    {
                        var f = list[i];
                        if (f.MatchFontFamilyName(fontFamilyName))
                        {
                            if (sel == null)
                                sel = new List<Font>();
                            sel.Add(f);
                        }
                    }
                    // A miss caches the shared empty array, so later lookups of an unknown name
                    // skip the full scan.
                    family = sel != null ? sel.ToArray() : FontCollection.EmptyFontArr;
                    _lookup.Add(fontFamilyName, family);
                }
            }
            if (family.Length == 0)
                return null;

            // Builds the requested style: None, Bold, Italic, or Bold combined with Italic when
            // both flags are set.
            var flags = FontFlags.None;
            if (bold)
                flags = FontFlags.Bold;
            if (italic)
                flags |= FontFlags.Italic;

            // loop through the font family from top to bottom, looking for a best match
            Font regular = null;
            Font boldFont = null;
            Font italicFont = null;
            Font boldItalic = null;
            for (int i = 0; i < family.Length; i++)
            {
                var f = family[i];
                // Masks out all font flags except the bold and italic bits, so other flags do not
                // affect the style comparison.
                var flags2 = f.Flags & FontFlags.BoldItalic;
                // The first family member with exactly the requested style wins at once, so list
                // order decides between equal styles.
                if (flags2 == flags)
                    return f;

                // Records only the first member of each style, for use by the fallback rules
                // below.
                switch (flags2)
                {
                    case FontFlags.None:
                        if (regular == null)
                            regular = f;
                        break;
                    case FontFlags.Bold:
                        if (boldFont == null)
                            boldFont = f;
                        break;
                    case FontFlags.Italic:
                        if (italicFont == null)
                            italicFont = f;
                        break;
                    case FontFlags.BoldItalic:
                        if (boldItalic == null)
                            boldItalic = f;
                        break;
                }
            }

            // Fallback when there is no exact match. For bold and italic, try bold, then italic,
            // then regular. For bold alone, try regular, then bold-italic, then italic. For
            // example, a family with only Regular and BoldItalic members, asked for bold, returns
            // Regular.
            if ((bold & italic))
                return boldFont ?? italicFont ?? regular;
            // Bold alone prefers regular over bold-italic, and never returns a Bold-only member
            // here. An exact Bold member would already have returned in the loop.
            if (bold)
                return regular ?? boldItalic ?? italicFont;
            if (italic)
                return regular ?? boldItalic ?? boldFont;
            // The plain request is reached with none of the four style slots matching exactly,
            // unless the family had no regular member. Every style is tried in turn, so any
            // non-empty family yields a font.
            return regular ?? italicFont ?? boldFont ?? boldItalic;
        }

        /// <summary>
        /// Tries several family names in order under one monitor lock. An exact style match in an
        /// earlier name returns immediately. Otherwise, fallback slots gathered across all names
        /// decide with the same rules as the single-name overload.
        /// </summary>
        public Font FindFamilyName(string[] fontFamilyNames, bool bold = false, bool italic = false)
        {
            if (fontFamilyNames == null || fontFamilyNames.Length == 0)
                return null;

            var flags = FontFlags.None;
            if (bold)
                flags = FontFlags.Bold;
            if (italic)
                flags |= FontFlags.Italic;

            Font regular = null;
            Font boldFont = null;
            Font italicFont = null;
            Font boldItalic = null;

            lock (_rwLock)
            {
                var fonts = Items;
                // One scratch list is reused for every name that needs a scan. It is cleared after
                // each copy into the cache.
                List<Font> members = null;
                int num = fonts.Count;
                for (int j = 0; j < fontFamilyNames.Length; j++)
                {
                    var fontFamilyName = fontFamilyNames[j];
                    if (string.IsNullOrEmpty(fontFamilyName))
                        continue;

                    if (!_lookup.TryGetValue(fontFamilyName, out var family))
                    {
                        for (int i = 0; i < num; i++)
                        {
                            var f = fonts[i];
                            if (f.MatchFontFamilyName(fontFamilyName))
                            {
                                if (members == null)
                                    members = new List<Font>();
                                members.Add(f);
                            }
                        }
                        // Count is checked as well as null, because the scratch list may exist but
                        // be empty after an earlier name's Clear.
                        if (members == null || members.Count == 0)
                            family = FontCollection.EmptyFontArr;
                        else
                        {
                            family = members.ToArray();
                            members.Clear();
                        }
                        _lookup.Add(fontFamilyName, family);
                    }

                    // loop through the font family from top to bottom, looking for a best match
                    for (int i = 0; i < family.Length; i++)
                    {
                        // The style slots are shared across names, so a regular member of the
                        // first name outranks a regular member of a later name.
                        var f = family[i];
                        var flags2 = f.Flags & FontFlags.BoldItalic;
                        if (flags2 == flags)
                            return f;

                        // Each slot keeps its first assignment, so earlier names in the array take
                        // priority for every style.
                        switch (flags2)
                        {
                            case FontFlags.None:
                                if (regular == null)
                                    regular = f;
                                break;
                            case FontFlags.Bold:
                                if (boldFont == null)
                                    boldFont = f;
                                break;
                            case FontFlags.Italic:
                                if (italicFont == null)
                                    italicFont = f;
                                break;
                            case FontFlags.BoldItalic:
                                if (boldItalic == null)
                                    boldItalic = f;
                                break;
                        }
                    }
                }
            } // lock

            // Same fallback order as the single-name overload. The candidates may come from
            // different families here.
            if ((bold & italic))
                return boldFont ?? italicFont ?? regular;
            if (bold)
                return regular ?? boldItalic ?? italicFont;
            if (italic)
                return regular ?? boldItalic ?? boldFont;
            return regular ?? italicFont ?? boldFont ?? boldItalic;
        }

        /// <summary>
        /// Returns the first font whose file name matches according to EqualFileName, using the
        /// current UI culture. It returns null for a null or empty name, or when nothing matches.
        /// </summary>
        public Font FindFileName(string fontFileName)
        {
            if (!string.IsNullOrEmpty(fontFileName))
            {
                var list = Items;
                int num = list.Count;
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                for (int i = 0; i < num; i++)
                {
                    var font = list[i];
                    if (font.EqualFileName(fontFileName, compareInfo))
                        return font;
                }
            }
            return null;
        }

        /// <summary>
        /// Paths are compared with the current UI culture's case-insensitive comparison, not
        /// ordinally. The first font in list order whose path matches is returned.
        /// </summary>
        public Font FindFontPath(string fontPath)
        {
            if (!string.IsNullOrEmpty(fontPath))
            {
                var list = Items;
                int num = list.Count;
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                for (int i = 0; i < num; i++)
                {
                    var font = list[i];
                    if (compareInfo.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
                        return font;
                }
            }
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Font FindEudcByFontPath(string eudcFontPath)
        {
            // An empty or null path returns null before the read lock is taken.
            if (!string.IsNullOrEmpty(eudcFontPath))
            {
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                _rwLock.EnterReadLock();
                try
                {
                    // Searches only the EUDC list, not the main font set. A null list means no
                    // EUDC fonts were ever appended.
                    var list = _eudcFonts;
                    if (list != null)
                    {
                        int n = list.Count;
                        for (int i = 0; i < n; i++)
                        {
                            var font = list[i];
                            if (compareInfo.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
                                return font;
                        }
                    }
                }
                finally
                {
                    _rwLock.ExitReadLock();
                }
            }

            return null;
        }

        /// <summary>
        /// Allocates a new list and fills it through the overload that takes a result list.
        /// </summary>
        public List<Font> SelectByFullName(string fullFontName)
        {
            var members = new List<Font>();
            SelectByFullName(fullFontName, members);
            return members;
        }

        /// <summary>
        /// The caller's list is cleared first, so it can be reused across calls. It ends empty for
        /// a null or empty name.
        /// </summary>
        public void SelectByFullName(string fullFontName, List<Font> res)
        {
            res.Clear();

            if (!string.IsNullOrEmpty(fullFontName))
            {
                var list = Items;
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
                        res.Add(font);
                }
            }
        }

        public List<Font> SelectByFamilyName(string fontFamilyName)
        {
            var members = new List<Font>();
            SelectByFamilyName(fontFamilyName, members);
            return members;
        }

        public void SelectByFamilyName(string fontFamilyName, List<Font> res)
        {
            // Clears the result list first, so it ends empty for a null or empty name or an
            // unknown family.
            res.Clear();
            if (!string.IsNullOrEmpty(fontFamilyName))
            {
                lock (_rwLock)
                {
                    // On a cache miss, res is filled during the same scan that builds the cache
                    // entry. On a hit, the cached members are copied over in their stored order.
                    if (!_lookup.TryGetValue(fontFamilyName, out var family))
                    {
                        var list = Items;
                        List<Font> sel = null;
                        for (int i = 0; i < list.Count; i++)
                        {
                            var f = list[i];
                            if (f.MatchFontFamilyName(fontFamilyName))
                            {
                                if (sel == null)
                                    sel = new List<Font>();
                                sel.Add(f);

                                res.Add(f);
                            }
                        }
                        family = sel != null ? sel.ToArray() : FontCollection.EmptyFontArr;
                        _lookup.Add(fontFamilyName, family);
                    }
                    else
                    {
                        for (int i = 0; i < family.Length; i++)
                            res.Add(family[i]);
                    }
                }
            }
        }

        public List<Font> SelectByTypographicFamilyName(string typographicFamilyName)
        {
            var members = new List<Font>();
            SelectByTypographicFamilyName(typographicFamilyName, members);
            return members;
        }

        /// <summary>
        /// Typographic family names are not cached. Each call scans the whole font set and matches
        /// ordinally, ignoring case.
        /// </summary>
        public void SelectByTypographicFamilyName(string typographicFamilyName, List<Font> res)
        {
            res.Clear();
            if (!string.IsNullOrEmpty(typographicFamilyName))
            {
                var list = Items;
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (string.Compare(font.TypographicFamilyName, typographicFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
                        res.Add(font);
                }
            }
        }

        public List<Font> SelectByFileName(string fontFileName)
        {
            var members = new List<Font>();
            SelectByFileName(fontFileName, members);
            return members;
        }

        public void SelectByFileName(string fontFileName, List<Font> res)
        {
            // Collects every font whose file name matches, not just the first. A file holding
            // several fonts can yield several entries.
            res.Clear();
            if (!string.IsNullOrEmpty(fontFileName))
            {
                var list = Items;
                int n = list.Count;
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (font.EqualFileName(fontFileName, compareInfo))
                        res.Add(font);
                }
            }
        }

        public List<Font> SelectByFontPath(string fontPath)
        {
            var members = new List<Font>();
            SelectByFontPath(fontPath, members);
            return members;
        }

        public void SelectByFontPath(string fontPath, List<Font> res)
        {
            // Like FindFontPath, but collects all matches into the cleared result list.
            res.Clear();
            if (!string.IsNullOrEmpty(fontPath))
            {
                var list = Items;
                int n = list.Count;
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                for (int i = 0; i < n; i++)
                {
                    var font = list[i];
                    if (compareInfo.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
                        res.Add(font);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<Font> SelectEudcByFontPath(string eudcFontPath)
        {
            var members = new List<Font>();
            SelectEudcByFontPath(eudcFontPath, members);
            return members;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SelectEudcByFontPath(string eudcFontPath, List<Font> res)
        {
            // Collects matching EUDC fonts under the read lock. If none were ever appended, res
            // stays empty.
            res.Clear();
            if (!string.IsNullOrEmpty(eudcFontPath))
            {
                var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                _rwLock.EnterReadLock();
                try
                {
                    var list = _eudcFonts;
                    if (list != null)
                    {
                        int n = list.Count;
                        for (int i = 0; i < n; i++)
                        {
                            var font = list[i];
                            if (compareInfo.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
                                res.Add(font);
                        }
                    }
                }
                finally
                {
                    _rwLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Picks the fallback font whose CalcFontDiffIndex score against baseFont is lowest.
        /// Explicit fallback fonts are scanned before fallback family names. Because only a
        /// strictly lower score replaces the current choice, the earlier candidate wins a tie.
        /// Returns null when no candidate qualifies.
        /// </summary>
        public Font ChooseFallbackFont(int codePoint, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false, bool allowEudc = false)
        {
            Font res = null;

            _rwLock.EnterReadLock();
            try
            {
                var fallbackFonts = _fallbackFonts;
                // Starting at int.MaxValue lets the first qualifying candidate always be taken.
                int minDiff = int.MaxValue;
                if (fallbackFonts != null)
                {
                    for (int i = 0; i < fallbackFonts.Count; i++)
                    {
                        var f = fallbackFonts[i];

                        // A font qualifies when it covers the code point and embedding is either
                        // not required or allowed by the font.
                        var validFont = (f.CanEmbed || !embeddable) && f.ContainsCodePoint(codePoint) ? f : null;
                        // When the font itself fails and allowEudc is set, a linked EUDC font
                        // chosen for this code point can stand in. That linked font is what gets
                        // scored and returned.
                        if (validFont == null && allowEudc)
                        {
                            var link = f.ChooseEudcFontLink(codePoint, embeddable);
                            if (link != null)
                                validFont = link.Font;
                        }

                        if (validFont != null)
                        {
                            // Passing false selects the penalty scheme that only punishes a
                            // non-vertical font when vertical text is requested.
                            int diff = CalcFontDiffIndex(baseFont, validFont, vertical, false);
                            if (diff < minDiff)
                            {
                                res = validFont;
                                minDiff = diff;
                            }
                        }
                    }
                }

                // Each family name is first narrowed to one style with FindFamilyName, so only
                // that one member of the family is tested for the code point.
                var fallbackFamilyNames = _fallbackFontFamilies;
                for (int i = 0; i < fallbackFamilyNames.Count; i++)
                {
                    var f = FindFamilyName(fallbackFamilyNames[i], bold, italic);
                    if (f != null)
                    {
                        var validFont = (f.CanEmbed || !embeddable) && f.ContainsCodePoint(codePoint) ? f : null;
                        if (validFont == null && allowEudc)
                        {
                            var link = f.ChooseEudcFontLink(codePoint, embeddable);
                            if (link != null)
                                validFont = link.Font;
                        }

                        if (validFont != null)
                        {
                            int diff = CalcFontDiffIndex(baseFont, validFont, vertical, false);
                            if (diff < minDiff)
                            {
                                res = validFont;
                                minDiff = diff;
                            }
                        }
                    }
                }
            }
            finally
            {
                _rwLock.ExitReadLock();
            }

            return res;
        }

        /// <summary>
        /// Same selection as the single-code-point overload, but a candidate must cover every code
        /// point in cps from firstIndex to lastIndex, both ends included. There is no EUDC
        /// substitution in this overload.
        /// </summary>
        internal Font ChooseFallbackFont(int[] cps, int firstIndex, int lastIndex, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false)
        {
            Font res = null;

            _rwLock.EnterReadLock();
            try
            {
                var fallbackFonts = _fallbackFonts;
                int minDiff = int.MaxValue;
                if (fallbackFonts != null)
                {
                    for (int i = 0; i < fallbackFonts.Count; i++)
                    {
                        var f = fallbackFonts[i];
                        // Fonts that may not be embedded are rejected before their coverage is
                        // checked, when embeddable is set.
                        var validFont = f.CanEmbed || !embeddable ? f : null;
                        if (validFont != null)
                        {
                            // Scans the range backwards and stops at the first missing code point.
                            // If firstIndex is greater than lastIndex, the loop does not run and
                            // every permitted font qualifies.
                            for (int j = lastIndex; j >= firstIndex; j--)
                            {
                                if (!f.ContainsCodePoint(cps[j]))
                                {
                                    validFont = null;
                                    break;
                                }
                            }
                        }

                        if (validFont != null)
                        {
                            // Passing true selects the penalty scheme that scores GPOS presence
                            // and an exact vertical match.
                            int diff = CalcFontDiffIndex(baseFont, validFont, vertical, true);
                            if (diff < minDiff)
                            {
                                res = validFont;
                                minDiff = diff;
                            }
                        }
                    }
                }

                var fallbackFamilyNames = _fallbackFontFamilies;
                for (int i = 0; i < fallbackFamilyNames.Count; i++)
                {
                    var f = FindFamilyName(fallbackFamilyNames[i], bold, italic);
                    if (f != null)
                    {
                        var validFont = f.CanEmbed || !embeddable ? f : null;
                        if (validFont != null)
                        {
                            for (int j = lastIndex; j >= firstIndex; j--)
                            {
                                if (!f.ContainsCodePoint(cps[j]))
                                {
                                    validFont = null;
                                    break;
                                }
                            }
                        }

                        if (validFont != null)
                        {
                            int diff = CalcFontDiffIndex(baseFont, validFont, vertical, true);
                            if (diff < minDiff)
                            {
                                res = validFont;
                                minDiff = diff;
                            }
                        }
                    }
                }
            }
            finally
            {
                _rwLock.ExitReadLock();
            }

            return res;
        }

        /// <summary>
        /// Scores how far test is from src. The Panose difference comes first, with byte 0 weighted
        /// by 256 and bytes 1 to 9 added as is. Then come the family-class difference and fixed
        /// penalties, and a lower score means a closer font. Both Panose arrays must hold at least
        /// ten bytes.
        /// </summary>
        static int CalcFontDiffIndex(Font src, Font test, bool vertical, bool lookForGPOS)
        {
            byte[] panose1 = src.Panose;
            byte[] panose2 = test.Panose;

            // For example, if byte 0 is 2 and 3, and bytes 1 to 9 differ by 5 in total, the Panose
            // part is 256 + 5 = 261.
            int diff = System.Math.Abs(panose1[0] - panose2[0]) << 8;
            for (int i = 1; i < 10; i++)
            {
                diff += System.Math.Abs(panose1[i] - panose2[i]);
            }

            // Adds the absolute difference of the two family classes, read as short values.
            diff += System.Math.Abs((short)src.FamilyClass - (short)test.FamilyClass);
            // A fixed-pitch mismatch adds 10000, which outweighs most Panose differences.
            if (src.IsFixedPitch != test.IsFixedPitch)
                diff += 10000;

            if (!lookForGPOS)
            {
                // Without the GPOS check, only a vertical request matters: a non-vertical
                // candidate gets 50000 added. A vertical font used for horizontal text is not
                // penalized.
                if (vertical && !test.IsVerticalFont)
                    diff += 50000;
            }
            else
            {
                // With the GPOS check, lacking GPOS adds 20000, and any vertical mismatch, in
                // either direction, adds 10000.
                if (!test.HasGPOS)
                    diff += 20000;
                if (vertical != test.IsVerticalFont)
                    diff += 10000;
            }

            return diff;
        }
    }
}
