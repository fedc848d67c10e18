/*
 * Holds a lock-guarded list of parsed fonts plus three side lists: explicit fallback fonts, EUDC
 * fonts and fallback family names. It answers name, file and path queries over them. Fonts arrive
 * through the loaders, which parse files, streams or byte arrays and hand the results to
 * AppendFonts. Every change to the main list clears the family-name cache that family queries
 * build once the list holds LookupThreshold or more fonts. A static collection, built once from
 * the machine and per-user font folders, supplies the default font when an instance has none.
 * Fallback selection scores each candidate that covers the needed code points with
 * CalcFontDiffIndex and keeps the lowest score.
 */
using System;
using System.Collections.Generic;
using C1Debug = System.Diagnostics.Debug;
using System.Collections.ObjectModel;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Collection&lt;Font&gt; supplies storage and the public Add, Insert, Remove and indexer, all of
  /// which route through the four overrides below, so every change to Items is made under the lock
  /// and drops the family cache.
  /// </summary>
  internal class FontCollection : Collection<Font>, IFontCollection
  {
    /// <summary>
    /// Collections with fewer fonts than this are scanned linearly on every family query; at 16 or
    /// more fonts, the matches for each family name are cached in _lookup.
    /// </summary>
    private const int LookupThreshold = 16;
    /// <summary>
    /// The base collection's ICollection.SyncRoot; every query, every mutation override and every
    /// side-list method locks on it, and nested calls such as Add inside AppendFonts or
    /// FindFamilyName inside ChooseFallbackFont re-enter it on the same thread.
    /// </summary>
    private readonly object _syncRoot;
    /// <summary>
    /// Family-name cache keyed by the name exactly as passed to a query, with the default
    /// dictionary comparer, so case variants get separate entries. The value is every font
    /// MatchFontFamilyName accepted, in collection order, or EmptyFontArr. It is null until the
    /// first lookup-path query and is reset to null by each mutation of the main list.
    /// </summary>
    private Dictionary<string, Font[]>? _lookup;
    /// <summary>
    /// Explicit fallback fonts, created on first append and searched first by ChooseFallbackFont;
    /// changing this list does not touch _lookup, because the cache covers only the main list.
    /// </summary>
    private List<Font>? _fallbackFonts;
    /// <summary>
    /// Family names tried by ChooseFallbackFont after the explicit fallback fonts, in list order;
    /// AppendFallbackFontFamilies keeps null, empty and case-insensitive duplicate names out of it.
    /// </summary>
    private readonly List<string> _fallbackFontFamilies;
    /// <summary>
    /// Fonts searched only by the Eudc find, select and get methods; null until the first
    /// AppendEudcFonts call.
    /// </summary>
    private List<Font>? _eudcFonts;
    /// <summary>
    /// Per-instance default; while it is null, DefaultFont reads through to the static system
    /// collection's default.
    /// </summary>
    private Font? _defaultFont;

    /// <summary>
    /// Shared zero-length result returned instead of null by the getters and stored in _lookup for
    /// names with no match, so callers can read Length without a null check.
    /// </summary>
    internal static readonly Font[] EmptyFontArr = new Font[0];

    /// <summary>
    /// Default font names of Arial, Helvetica, Helvetica-like, and some Linux fonts.
    /// </summary>
    private static readonly string[] DefaultFontNames = new string[]
    {
      "Arial",
      "Helvetica",
      "Tahoma",
      "Segoe UI",
      "Geneva",
      "Nimbus Sans L",
      "Liberation Sans",
      "DejaVu Sans",
      "FreeSans",
      "Verdana"
    };

    /// <summary>
    /// Built once by the static constructor and shared by every instance as the default font of
    /// last resort.
    /// </summary>
    private static readonly SystemFontCollection _systemFonts;
    /// <summary>
    /// Runs once before the type is first used. When NoSystemFonts is set, the system collection
    /// gets empty font and family lists and no folder is scanned; otherwise the machine and
    /// per-user folders are parsed and a default font is picked.
    /// </summary>
    static FontCollection()
    {
      if (SystemFontCollection.NoSystemFonts)
      {
        _systemFonts = new SystemFontCollection(new List<Font>(0), new List<string>(0));
      }
      else
      {
        PrepareFontsAndFallbacks(out var fonts, out var fallbackFontFamilies);
        var sfc = new SystemFontCollection(fonts, fallbackFontFamilies);

        var dfnt = sfc.FindFamilyName(DefaultFontNames, false, false);
        if (dfnt == null)
        {
          // With no preferred name found, takes the first parsed font whose character range spans
          // space (32) through tilde (126). If none does, dfnt is left at the last font examined,
          // and it stays null when the folders yielded no fonts.
          for (int i = 0; i < fonts.Count; i++)
          {
            dfnt = fonts[i];
            if (dfnt.FirstCharCode <= (int)' ' &&
              dfnt.LastCharCode >= (int)'~')
            {
              break; // ascii range fount
            }
          }
        }
        sfc.DefaultFont = dfnt;
        _systemFonts = sfc;
      }
    }

    /// <summary>
    /// Builds a fresh, mutable collection from the same folders and fallback family list as the
    /// static constructor, rather than returning the shared static instance. Parsed fonts go into
    /// the main list only, not the fallback font list.
    /// </summary>
    internal static FontCollection CreateSystemFonts()
    {
      PrepareFontsAndFallbacks(out var fonts, out var fallbackFontFamilies);
      var sfc = new FontCollection();
      sfc.AppendFonts(fonts, false);
      // The fixed family names pass through AppendFallbackFontFamilies, which drops
      // case-insensitive duplicates, nulls and empties.
      sfc.AppendFallbackFontFamilies(fallbackFontFamilies.ToArray());

      // Regular style is requested, so the first regular face found in name order wins. Otherwise
      // the default fallback order applies: italic, then bold, then bold-italic. For example, if
      // no listed family has a regular face but one has an italic face, that italic face becomes
      // the default.
      var dfnt = sfc.FindFamilyName(DefaultFontNames, false, false);
      if (dfnt == null)
      {
        // Same ASCII-coverage fallback as the static constructor; with an empty font list
        // DefaultFont is set to null here, so the getter then returns the static system default.
        for (int i = 0; i < fonts.Count; i++)
        {
          dfnt = fonts[i];
          if (dfnt.FirstCharCode <= (int)' ' &&
            dfnt.LastCharCode >= (int)'~')
          {
            break; // ascii range fount
          }
        }
      }
      sfc.DefaultFont = dfnt;
      return sfc;
    }

    /// <summary>
    /// Parses the machine font folder, then the per-user font folder, into one list in that order,
    /// and returns a fixed list of fallback family names; a folder that does not exist adds
    /// nothing.
    /// </summary>
    private static void PrepareFontsAndFallbacks(out List<Font> fonts, out List<string> fallbackFontFamilies)
    {
      fonts = new List<Font>(100);
      // When SpecialFolder.Fonts is empty, the Fonts subfolder of the Windows folder is used
      // instead; LoadWindowsFonts ignores it if it does not exist.
      string fontsPath = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
      if (string.IsNullOrEmpty(fontsPath))
      {
        fontsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts");
      }
      if (!string.IsNullOrEmpty(fontsPath))
      {
        LoadWindowsFonts(fontsPath, fonts);
      }

      // Per-user fonts are appended after the machine fonts, so every first-match scan over the
      // list meets a machine font before a per-user font of the same name.
      fontsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      if (!string.IsNullOrEmpty(fontsPath))
      {
        fontsPath = Path.Combine(fontsPath, @"Microsoft\Windows\Fonts");
        LoadWindowsFonts(fontsPath, fonts);
      }

      // These are only names, resolved against the loaded fonts at each fallback lookup, so a
      // family that is not installed costs one failed FindFamilyName call and nothing more.
      fallbackFontFamilies = new List<string>()
      {
        "Arial",
        "Arial Unicode MS",
        "Batang",
        "Calibri",
        "Calibri Light",
        "Cambria",
        "Cambria Math",
        "Candara",
        "Consolas",
        "Constantia",
        "Corbel",
        "Courier New",
        "Dotum",
        "Ebrima",
        "Gadugi",
        "Gulim",
        "Gungsuh",
        "Javanese Text",
        "Khmer UI",
        "Lao UI",
        "Leelawadee UI",
        "Lucida Sans Unicode",
        "Malgun Gothic",
        "Meiryo",
        "Microsoft Himalaya",
        "Microsoft JhengHei",
        "Microsoft New Tai Lue",
        "Microsoft PhagsPa",
        "Microsoft Tai Le",
        "Microsoft YaHei",
        "Microsoft Yi Baiti",
        "MingLiU",
        "Mongolian Baiti",
        "MS PMincho",
        "MS UI Gothic",
        "MV Boli",
        "Myanmar Text",
        "Nirmala UI",
        "Segoe MDL2 Assets",
        "Segoe UI",
        "Segoe UI Emoji",
        "Segoe UI Historic",
        "Segoe UI Symbol",
        "SimSun",
        "Tahoma",
        "Times New Roman",
        "Verdana",
        "Yu Gothic",
        "Yu Mincho",
      };
    }

    /// <summary>
    /// Parses every .ttf, .ttc and .otf file in the folder's top level, not in subfolders, and
    /// appends the results to fonts. Extensions are compared ordinally ignoring case. A missing
    /// folder is ignored, and an exception from one file skips only that file.
    /// </summary>
    static void LoadWindowsFonts(string fontsPath, List<Font> fonts)
    {
      var folder = new DirectoryInfo(fontsPath);
      if (folder.Exists)
      {
        foreach (var fi in folder.EnumerateFiles())
        {
          string ext = fi.Extension;
          if (string.Compare(ext, ".TTF", StringComparison.OrdinalIgnoreCase) == 0 ||
            string.Compare(ext, ".TTC", StringComparison.OrdinalIgnoreCase) == 0 ||
            string.Compare(ext, ".OTF", StringComparison.OrdinalIgnoreCase) == 0)
          {
            try
            {
              FontParser.FromFile(fi.FullName, fonts, false);
            }
            catch (Exception)
            {
              //Exception may occur while reading corrupt font files in the system Fonts folder; such files are skipped.
            }
          }
        }
      }
    }

    /// <summary>
    /// A new instance starts with an empty family list and no default; the fallback and EUDC font
    /// lists are created on first append.
    /// </summary>
    public FontCollection()
    {
      // Taken from the base collection so that outside code locking on ICollection.SyncRoot and
      // this class share one lock.
      _syncRoot = ((ICollection)this).SyncRoot;
      _fallbackFontFamilies = new List<string>();
    }

    public object SyncRoot => _syncRoot;

    public Font DefaultFont
    {
      // Setting null restores the read-through to the static system default rather than leaving
      // the instance without a default.
      get => _defaultFont ?? _systemFonts.DefaultFont;
      set => _defaultFont = value;
    }
    public static SystemFontCollection SystemFonts => _systemFonts;

    /// <summary>
    /// Each override below runs under the lock and clears _lookup before changing Items, so no
    /// cache entry can outlive the list contents it was built from.
    /// </summary>
    protected override void ClearItems()
    {
      lock (_syncRoot)
      {
        _lookup = null;
        base.ClearItems();
      }
    }

    /// <summary>
    /// Reached from Add and Insert, including each Add call made by AppendFonts.
    /// </summary>
    protected override void InsertItem(int index, Font item)
    {
      lock (_syncRoot)
      {
        _lookup = null;
        base.InsertItem(index, item);
      }
    }

    /// <summary>
    /// Reached from Remove and RemoveAt; removing one font drops the whole cache, not just that
    /// font's family entry.
    /// </summary>
    protected override void RemoveItem(int index)
    {
      lock (_syncRoot)
      {
        _lookup = null;
        base.RemoveItem(index);
      }
    }

    /// <summary>
    /// Reached from indexer assignment; replacing a single font also discards every cached family.
    /// </summary>
    protected override void SetItem(int index, Font item)
    {
      lock (_syncRoot)
      {
        _lookup = null;
        base.SetItem(index, item);
      }
    }

    /// <summary>
    /// Returns a copy, so callers may iterate it while other threads change the list, or
    /// EmptyFontArr when nothing has been appended yet.
    /// </summary>
    public Font[] GetFallbackFonts()
    {
      lock (_syncRoot)
      {
        return _fallbackFonts?.ToArray() ?? EmptyFontArr;
      }
    }

    /// <summary>
    /// Adds each non-null font not already present, comparing with ==, and keeps first-added order,
    /// which ChooseFallbackFont uses to break score ties. The count is re-read for each font, so
    /// duplicates inside the argument are dropped too. Null or empty input returns before the lock
    /// is taken.
    /// </summary>
    public void AppendFallbackFonts(params Font[] fonts)
    {
      if (fonts == null || fonts.Length == 0) return;

      lock (_syncRoot)
      {
        var ffonts = _fallbackFonts;
        if (ffonts == null)
        {
          ffonts = new List<Font>();
          _fallbackFonts = ffonts;
        }
        for (int i = 0; i < fonts.Length; i++)
        {
          var font = fonts[i];
          if (font != null)
          {
            int n = ffonts.Count;
            bool exists = false;
            for (int k = 0; k < n; k++)
            {
              if (ffonts[k] == font)
              {
                exists = true;
                break;
              }
            }
            if (!exists) ffonts.Add(font);
          }
        }
      }
    }

    /// <summary>
    /// Removes every occurrence of each listed font; walking backwards keeps RemoveAt from shifting
    /// entries not yet visited.
    /// </summary>
    public void RemoveFallbackFonts(params Font[] fonts)
    {
      if (fonts == null) return;

      int c = fonts.Length;
      if (c == 0) return;

      lock (_syncRoot)
      {
        var ffonts = _fallbackFonts;
        if (ffonts == null) return;

        for (int i = ffonts.Count - 1; i >= 0; i--)
        {
          var font = ffonts[i];
          for (int k = 0; k < c; k++)
          {
            if (fonts[k] == font)
            {
              ffonts.RemoveAt(i);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Empties the list but keeps the instance, so later appends reuse it; a list never created
    /// stays null.
    /// </summary>
    public void ClearFallbackFonts()
    {
      lock (_syncRoot)
      {
        var ffonts = _fallbackFonts;
        ffonts?.Clear();
      }
    }

    /// <summary>
    /// Returns a copy of the family names in the order ChooseFallbackFont tries them.
    /// </summary>
    public string[] GetFallbackFontFamilies()
    {
      lock (_syncRoot)
      {
        return _fallbackFontFamilies.ToArray();
      }
    }

    /// <summary>
    /// Skips null and empty names, and any name equal, by ordinal comparison ignoring case, to one
    /// already present or added earlier in this call. Example: appending "Sans", "sans" and "" to
    /// an empty list leaves only "Sans".
    /// </summary>
    public void AppendFallbackFontFamilies(params string[] fontFamilyNames)
    {
      if (fontFamilyNames == null || fontFamilyNames.Length == 0) return;
      lock (_syncRoot)
      {
        var ff = _fallbackFontFamilies;
        for (int i = 0; i < fontFamilyNames.Length; i++)
        {
          var f = fontFamilyNames[i];
          if (string.IsNullOrEmpty(f)) continue;
          int n = ff.Count;
          bool exists = false;
          for (int k = 0; k < n; k++)
          {
            if (string.Compare(ff[k], f, StringComparison.OrdinalIgnoreCase) == 0)
            {
              exists = true;
              break;
            }
          }
          if (!exists) ff.Add(f);
        }
      }
    }

    /// <summary>
    /// Removes each stored name equal, ignoring case, to any argument; the backwards scan keeps
    /// RemoveAt from skipping the entry after a removed one.
    /// </summary>
    public void RemoveFallbackFontFamilies(params string[] fontFamilyNames)
    {
      if (fontFamilyNames == null) return;

      int c = fontFamilyNames.Length;
      if (c == 0) return;

      lock (_syncRoot)
      {
        var ff = _fallbackFontFamilies;
        for (int i = ff.Count - 1; i >= 0; i--)
        {
          var f = ff[i];
          for (int k = 0; k < c; k++)
          {
            if (string.Compare(fontFamilyNames[k], f, StringComparison.OrdinalIgnoreCase) == 0)
            {
              ff.RemoveAt(i);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// After this, ChooseFallbackFont considers only the explicit fallback fonts.
    /// </summary>
    public void ClearFallbackFontFamilies()
    {
      lock (_syncRoot)
      {
        _fallbackFontFamilies.Clear();
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Font[] GetEudcFonts()
    {
      // Copy of the EUDC list, or EmptyFontArr before the first append.
      lock (_syncRoot)
      {
        return _eudcFonts?.ToArray() ?? EmptyFontArr;
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AppendEudcFonts(params Font[] fonts)
    {
      // Same rules as AppendFallbackFonts: null fonts and fonts already present by == are skipped,
      // and the list is created on first use.
      if (fonts == null || fonts.Length == 0) return;

      lock (_syncRoot)
      {
        var eudcFonts = _eudcFonts;
        if (eudcFonts == null)
        {
          eudcFonts = new List<Font>();
          _eudcFonts = eudcFonts;
        }
        for (int i = 0; i < fonts.Length; i++)
        {
          var font = fonts[i];
          if (font != null)
          {
            int n = eudcFonts.Count;
            bool exists = false;
            for (int k = 0; k < n; k++)
            {
              if (eudcFonts[k] == font)
              {
                exists = true;
                break;
              }
            }
            if (!exists) eudcFonts.Add(font);
          }
        }
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void RemoveEudcFonts(params Font[] fonts)
    {
      // Removes every occurrence of the listed fonts, walking backwards so RemoveAt does not skip
      // entries.
      if (fonts == null) return;

      int c = fonts.Length;
      if (c == 0) return;

      lock (_syncRoot)
      {
        var eudcFonts = _eudcFonts;
        if (eudcFonts == null) return;

        for (int i = eudcFonts.Count - 1; i >= 0; i--)
        {
          var font = eudcFonts[i];
          for (int k = 0; k < c; k++)
          {
            if (fonts[k] == font)
            {
              eudcFonts.RemoveAt(i);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ClearEudcFonts()
    {
      lock (_syncRoot)
      {
        var eudcFonts = _eudcFonts;
        eudcFonts?.Clear();
      }
    }

    /// <summary>
    /// Parses every font in the byte array and appends them through AppendFonts; the returned count
    /// is the parser's own, not re-counted from the list. A null array throws ArgumentNullException
    /// before any parsing.
    /// </summary>
    public int LoadFonts(byte[] fontData, bool addToFallbacks=false)
    {
      if (fontData == null)
        throw new ArgumentNullException(nameof(fontData));

      var fonts = new List<Font>();
      int n = FontParser.FromArray(fontData, fonts, addToFallbacks);
      AppendFonts(fonts, addToFallbacks);
      return n;
    }

    /// <summary>
    /// Stream counterpart; bytesToRead goes to the parser unchanged, with -1 as the default, and
    /// addToFallbacks reaches both the parser and AppendFonts.
    /// </summary>
    public int LoadFonts(Stream stream, int bytesToRead = -1, bool addToFallbacks=false)
    {
      var fonts = new List<Font>();
      int n = FontParser.FromStream(stream, fonts, bytesToRead, addToFallbacks);
      AppendFonts(fonts, addToFallbacks);
      return n;
    }

    /// <summary>
    /// Without addToFallbacks, each element goes to the main list through Add, each call taking the
    /// lock and clearing _lookup. With addToFallbacks, the whole batch is added under one lock to
    /// both the fallback list and the main list, skipping nulls. Unlike AppendFallbackFonts, no
    /// duplicate check is made, so loading the same font twice lists it twice.
    /// </summary>
    public void AppendFonts(IList<Font> list, bool addToFallbacks)
    {
      int cont = list.Count;
      if (!addToFallbacks)
      {
        for (int i = 0; i < cont; i++)
        {
          Add(list[i]);
        }
      }
      else if (cont > 0)
      {
        lock (_syncRoot)
        {
          var ff = _fallbackFonts;
          if (ff == null)
          {
            ff = new List<Font>();
            _fallbackFonts = ff;
          }

          for (int i = 0; i < cont; i++)
          {
            var font = list[i];
            if (font != null)
            {
              ff.Add(font);
              Add(font);
            }
          }
        }
      }
    }

    /// <summary>
    /// Parses the top-level font files of a folder into a temporary list and appends them as one
    /// batch; a missing folder returns 0, and files whose parsing throws are skipped.
    /// </summary>
    public int RegisterDirectory(string folderPath, bool addToFallbacks=false)
    {
      var folder = new DirectoryInfo(folderPath);
      int n = 0;

      if (folder.Exists)
      {
        var list = new List<Font>();
        foreach (var fi in folder.EnumerateFiles())
        {
          string ext = fi.Extension;
          if (string.Compare(ext, ".TTF", StringComparison.OrdinalIgnoreCase) == 0 ||
            string.Compare(ext, ".TTC", StringComparison.OrdinalIgnoreCase) == 0 ||
            string.Compare(ext, ".OTF", StringComparison.OrdinalIgnoreCase) == 0)
          {
            try
            {
              n += FontParser.FromFile(fi.FullName, list, addToFallbacks);
            }
            catch (Exception)
            {
              //Exception may occur while reading corrupt font files; such files are skipped.
            }
          }
        }

        // The batch is kept only if the parsers' summed counts equal the number of fonts
        // collected; otherwise nothing is appended and 0 is returned. Example: files reporting 3
        // and 2 fonts with 5 fonts collected append all 5 and return 5.
        if (list.Count == n)
        {
          AppendFonts(list, addToFallbacks);
        }
        else
        {
          n = 0; // no fonts added
        }
      }

      return n;
    }

    /// <summary>
    /// If the parser throws, the exception reaches the caller before AppendFonts runs, so nothing
    /// is appended.
    /// </summary>
    public int RegisterFont(string fontPath, bool addToFallbacks = false)
    {
      var fonts = new List<Font>();
      int n = FontParser.FromFile(fontPath, fonts, addToFallbacks);
      AppendFonts(fonts, addToFallbacks);
      return n;
    }

    /// <summary>
    /// Returns the first font in collection order whose full name equals the argument, compared
    /// ordinally ignoring case; a null or empty name returns null without taking the lock.
    /// </summary>
    public Font FindFullName(string fullFontName)
    {
      if (!string.IsNullOrEmpty(fullFontName))
      {
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
            {
              return font;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Font FindFullName(string fullFontName, string fontFileName)
    {
      // Both names must be non-empty. A font matches only when its full name equals the first
      // argument, ordinally ignoring case, and EqualFileName accepts the file name with the
      // current UI culture's comparer.
      if (!string.IsNullOrEmpty(fullFontName) &&
        !string.IsNullOrEmpty(fontFileName))
      {
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          var ce = CultureInfo.CurrentUICulture.CompareInfo;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0 &&
              font.EqualFileName(fontFileName, ce))
            {
              return font;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Builds the wanted style from the two flags (bold alone gives Bold, italic alone gives
    /// Italic, both are ORed together), then takes the direct scan or the cached lookup depending
    /// on font count. Both paths visit fonts in collection order, so they pick the same font.
    /// </summary>
    public Font FindFamilyName(string fontFamilyName, bool bold=false, bool italic=false)
    {
      Font res = null;
      if (!string.IsNullOrEmpty(fontFamilyName))
      {
        var fr = FontFlags.None;
        if (bold)
        {
          fr |= FontFlags.Bold;
        }
        if (italic)
        {
          fr |= FontFlags.Italic;
        }

        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          if (n < LookupThreshold)
          {
            res = FindFamilyNameDirect(fontFamilyName, items, n, fr);
          }
          else
          {
            res = FindFamilyNameLookup(fontFamilyName, items, n, fr);
            
          }
        }
      }

      return res;
    }

    /// <summary>
    /// An exact style match returns at once. Otherwise res, nb, say and si keep the first font seen
    /// with style None, Bold, Italic and BoldItalic respectively, and the switch at the end picks
    /// among them.
    /// </summary>
    private Font FindFamilyNameDirect(string fontFamilyName, List<Font> fis, int count, FontFlags flagResult)
    {
      Font res = null;
      Font nb = null, say = null, si = null;

      for (int i = 0; i < count; i++)
      {
        var font = fis[i];
        if (font.MatchFontFamilyName(fontFamilyName))
        {
          // Only the bold and italic bits take part in matching; every other flag bit is masked
          // off.
          var fr = font.Flags & FontFlags.BoldItalic;
          if (fr == flagResult)
          {
            return font;
          }
          switch (fr)
          {
            case FontFlags.None:
              if (res == null)
              {
                res = font;
              }
              break;
            case FontFlags.Bold:
              if (nb == null)
              {
                nb = font;
              }
              break;
            case FontFlags.Italic:
              if (say == null)
              {
                say = font;
              }
              break;
            case FontFlags.BoldItalic:
              if (si == null)
              {
                si = font;
              }
              break;
          }
        }
      }
      // Order used when no exact style exists. Italic: regular, bold-italic, bold. Bold: regular,
      // bold-italic, italic. BoldItalic: bold, italic, regular. Regular: italic, bold,
      // bold-italic. Example: asking for Bold in a family with only italic and bold-italic faces
      // returns the bold-italic face.
      switch (flagResult)
      {
        case FontFlags.Italic:
          return res ?? si ?? nb;
        case FontFlags.Bold:
          return res ?? si ?? say;
        case FontFlags.BoldItalic:
          return nb ?? say ?? res;
        default:
          return res ?? say ?? nb ?? si;
      }
    }

    /// <summary>
    /// Selects exactly as the direct scan does, but gathers a family's fonts once per exact name
    /// string and stores them in _lookup. Later queries for that string reuse the array until the
    /// main list changes. Misses are cached as EmptyFontArr and return null. It runs only under the
    /// lock held by its caller, which guards the lazily created dictionary.
    /// </summary>
    private Font FindFamilyNameLookup(string fontFamilyName, List<Font> fis, int count, FontFlags flagResult)
    {
      Font[] fnts = null;
      if (_lookup != null)
      {
        _lookup.TryGetValue(fontFamilyName, out fnts);
      }
      else
      {
        _lookup = new Dictionary<string, Font[]>();
      }

      if (fnts == null)
      {
        List<Font> list = null;
        for (int i = 0; i < count; i++)
        {
          Font font = fis[i];
          if (font.MatchFontFamilyName(fontFamilyName))
          {
            if (list == null) list = new List<Font>();
            list.Add(font);
          }
        }
        fnts = list != null ? list.ToArray() : EmptyFontArr;
        _lookup.Add(fontFamilyName, fnts);
      }

      if (fnts.Length == 0)
      {
        return null;
      }

      Font res = null;
      Font nb = null, say = null, si = null;
      for (int j = 0; j < fnts.Length; j++)
      {
        Font font = fnts[j];
        FontFlags fr = (font.Flags & FontFlags.BoldItalic);
        if (fr == flagResult)
        {
          return font;
        }
        switch (fr)
        {
          case FontFlags.None:
            if (res == null)
              res = font;
            break;
          case FontFlags.Bold:
            if (nb == null)
              nb = font;
            break;
          case FontFlags.Italic:
            if (say == null)
              say = font;
            break;
          case FontFlags.BoldItalic:
            if (si == null)
              si = font;
            break;
        }
      }
      // Same style fallback order as the direct scan.
      switch (flagResult)
      {
        case FontFlags.Italic:
          return res ?? si ?? nb;
        case FontFlags.Bold:
          return res ?? si ?? say;
        case FontFlags.BoldItalic:
          return nb ?? say ?? res;
        default:
          return res ?? say ?? nb ?? si;
      }
    }

    /// <summary>
    /// Treats several family names as one pool. The first exact style match in name order wins,
    /// even over other styles of earlier names; failing that, the first face of each style across
    /// all names is chosen by the fallback order. A null or empty array returns null.
    /// </summary>
    public Font FindFamilyName(string[] fontFamilyNames, bool bold = false, bool italic = false)
    {
      Font res = null;
      if (fontFamilyNames != null && fontFamilyNames.Length > 0)
      {
        var fr = FontFlags.None;
        if (bold)
        {
          fr |= FontFlags.Bold;
        }
        if (italic)
        {
          fr |= FontFlags.Italic;
        }

        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          if (n < LookupThreshold)
          {
            res = FindFamilyNameDirect(fontFamilyNames, items, n, fr);
          }
          else
          {
            res = FindFamilyNameLookup(fontFamilyNames, items, n, fr);
          }
        }
      }

      return res;
    }

    private Font FindFamilyNameDirect(string[] fontFamilyNames, List<Font> fis, int count, FontFlags flagResult)
    {
      Font normal = null, bold = null, italic = null, bolditalic = null;

      // Example: names {A, B} with Bold requested. If A has only a regular face and B a bold face,
      // B's bold face is returned, because exact matches return before any fallback. If neither
      // has a bold face, A's regular face beats B's because the first regular face seen is kept.
      for (int i = 0; i < fontFamilyNames.Length; i++)
      {
        var ffn = fontFamilyNames[i];
        if (string.IsNullOrEmpty(ffn))
          continue;
        for (int j = 0; j < count; j++)
        {
          var font = fis[j];
          if (font.MatchFontFamilyName(ffn))
          {
            var ff = font.Flags & FontFlags.BoldItalic;
            if (ff == flagResult)
            {
              return font;
            }
            switch (ff)
            {
              case FontFlags.None:
                if (normal == null)
                {
                  normal = font;
                }
                break;
              case FontFlags.Bold:
                if (bold == null)
                {
                  bold = font;
                }
                break;
              case FontFlags.Italic:
                if (italic == null)
                {
                  italic = font;
                }
                break;
              case FontFlags.BoldItalic:
                if (bolditalic == null)
                {
                  bolditalic = font;
                }
                break;
            }
          }
        }
      }

      // Same per-style fallback order as the single-name search.
      switch (flagResult)
      {
        case FontFlags.Italic:
          return normal ?? bolditalic ?? bold;
        case FontFlags.Bold:
          return normal ?? bolditalic ?? italic;
        case FontFlags.BoldItalic:
          return bold ?? italic ?? normal;
        default:
          return normal ?? italic ?? bold ?? bolditalic;
      }
    }

    /// <summary>
    /// Cached variant. Each non-empty name gets its own _lookup entry on first use, built with one
    /// scratch list that is cleared after each ToArray, so an entry never holds fonts gathered for
    /// another name.
    /// </summary>
    private Font FindFamilyNameLookup(string[] fontFamilyNames, List<Font> fis, int count, FontFlags flagResult)
    {
      Font normal = null, bold = null, italic = null, bolditalic = null;
      List<Font> list = null;
      var lookup = _lookup;
      if (lookup == null)
      {
        lookup = new Dictionary<string, Font[]>();
        _lookup = lookup;
      }

      for (int i = 0; i < fontFamilyNames.Length; i++)
      {
        var ffn = fontFamilyNames[i];
        if (string.IsNullOrEmpty(ffn)) continue;

        Font[] fnts;
        if (!lookup.TryGetValue(ffn, out fnts))
        {
          for (int j = 0; j < count; j++)
          {
            var font = fis[j];
            if (font.MatchFontFamilyName(ffn))
            {
              if (list == null) list = new List<Font>();
              list.Add(font);
            }
          }
          // The scratch list is either never created or was emptied after the previous name, so a
          // count of zero means this name had no match, and EmptyFontArr is cached for it.
          if (list == null || list.Count == 0)
          {
            fnts = EmptyFontArr;
          }
          else
          {
            fnts = list.ToArray();
            list.Clear();
          }
          lookup.Add(ffn, fnts);
        }

        for (int j = 0; j < fnts.Length; j++)
        {
          var font = fnts[j];
          var ff = font.Flags & FontFlags.BoldItalic;
          if (ff == flagResult)
          {
            return font;
          }
          switch (ff)
          {
            case FontFlags.None:
              if (normal == null)
              {
                normal = font;
              }
              break;
            case FontFlags.Bold:
              if (bold == null)
              {
                bold = font;
              }
              break;
            case FontFlags.Italic:
              if (italic == null)
              {
                italic = font;
              }
              break;
            case FontFlags.BoldItalic:
              if (bolditalic == null)
              {
                bolditalic = font;
              }
              break;
          }
        }
      }

      switch (flagResult)
      {
        case FontFlags.Italic:
          return normal ?? bolditalic ?? bold;
        case FontFlags.Bold:
          return normal ?? bolditalic ?? italic;
        case FontFlags.BoldItalic:
          return bold ?? italic ?? normal;
        default:
          return normal ?? italic ?? bold ?? bolditalic;
      }
    }

    /// <summary>
    /// Returns the first font EqualFileName accepts, using the current UI culture's comparer
    /// captured before the lock is taken.
    /// </summary>
    public Font FindFileName(string fontFileName)
    {
      if (!string.IsNullOrEmpty(fontFileName))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (font.EqualFileName(fontFileName, ce))
            {
              return font;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Compares full paths with the current UI culture ignoring case and returns the first match in
    /// collection order.
    /// </summary>
    public Font FindFontPath(string fontPath)
    {
      if (!string.IsNullOrEmpty(fontPath))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (ce.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
            {
              return font;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Font FindEudcByFontPath(string eudcFontPath)
    {
      // Searches only the EUDC list, never the main collection, with the same culture-aware,
      // case-ignoring path comparison as FindFontPath.
      if (!string.IsNullOrEmpty(eudcFontPath))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var eudcFonts = _eudcFonts;
          if (eudcFonts != null)
          {
            int n = eudcFonts.Count;
            for (int i = 0; i < n; i++)
            {
              var font = eudcFonts[i];
              if (ce.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
              {
                return font;
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns a new list; the two-argument form lets callers reuse a buffer across calls.
    /// </summary>
    public List<Font> SelectByFullName(string fullFontName)
    {
      var res = new List<Font>();
      SelectByFullName(fullFontName, res);
      return res;
    }

    /// <summary>
    /// res is cleared first, even for a null or empty name, so it always holds only this call's
    /// matches, in collection order.
    /// </summary>
    public void SelectByFullName(string fullFontName, List<Font> res)
    {
      res.Clear();
      if (!string.IsNullOrEmpty(fullFontName))
      {
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
            {
              res.Add(font);
            }
          }
        }
      }
    }

    public List<Font> SelectByFamilyName(string fontFamilyName)
    {
      var res = new List<Font>();
      SelectByFamilyName(fontFamilyName, res);
      return res;
    }

    /// <summary>
    /// Clears res, then fills it by the direct scan when fewer than LookupThreshold fonts are held,
    /// or through the cache otherwise; both give matches in collection order.
    /// </summary>
    public void SelectByFamilyName(string fontFamilyName, List<Font> res)
    {
      res.Clear();
      if (!string.IsNullOrEmpty(fontFamilyName))
      {
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          if (n < LookupThreshold)
          {
            SelectByFamilyNameDirect(fontFamilyName, res, items, n);
            return;
          }
          SelectByFamilyNameLookup(fontFamilyName, res, items, n);
        }
      }
    }

    private static void SelectByFamilyNameDirect(string fontFamilyName, List<Font> res, List<Font> fis, int count)
    {
      for (int i = 0; i < count; i++)
      {
        var font = fis[i];
        if (font.MatchFontFamilyName(fontFamilyName))
        {
          res.Add(font);
        }
      }
    }

    /// <summary>
    /// On a cache miss, a single scan fills res and builds the cache entry together; on a hit, the
    /// cached array is copied into res.
    /// </summary>
    private void SelectByFamilyNameLookup(string fontFamilyName, List<Font> res, List<Font> fis, int count)
    {
      Font[] fnts = null;
      if (_lookup != null)
      {
        _lookup.TryGetValue(fontFamilyName, out fnts);
      }
      else
      {
        _lookup = new Dictionary<string, Font[]>();
      }

      if (fnts == null)
      {
        List<Font> list = null;
        for (int i = 0; i < count; i++)
        {
          Font font = fis[i];
          if (font.MatchFontFamilyName(fontFamilyName))
          {
            if (list == null) list = new List<Font>();
            list.Add(font);
            res.Add(font);
          }
        }
        fnts = list != null ? list.ToArray() : EmptyFontArr;
        _lookup.Add(fontFamilyName, fnts);
      }
      else
      {
        for (int j = 0; j < fnts.Length; j++)
        {
          res.Add(fnts[j]);
        }
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public List<Font> SelectByTypographicFamilyName(string typographicFamilyName)
    {
      var res = new List<Font>();
      SelectByTypographicFamilyName(typographicFamilyName, res);
      return res;
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SelectByTypographicFamilyName(string typographicFamilyName, List<Font> res)
    {
      // Compares TypographicFamilyName ordinally ignoring case, without the _lookup cache, so
      // every call scans the whole list.
      res.Clear();
      if (!string.IsNullOrEmpty(typographicFamilyName))
      {
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (string.Compare(font.TypographicFamilyName, typographicFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
            {
              res.Add(font);
            }
          }
        }
      }
    }

    public List<Font> SelectByFileName(string fontFileName)
    {
      var res = new List<Font>();
      SelectByFileName(fontFileName, res);
      return res;
    }

    /// <summary>
    /// Collects every font FindFileName would accept, in collection order.
    /// </summary>
    public void SelectByFileName(string fontFileName, List<Font> res)
    {
      res.Clear();
      if (!string.IsNullOrEmpty(fontFileName))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (font.EqualFileName(fontFileName, ce))
            {
              res.Add(font);
            }
          }
        }
      }
    }

    public List<Font> SelectByFontPath(string fontPath)
    {
      var res = new List<Font>();
      SelectByFontPath(fontPath, res);
      return res;
    }

    /// <summary>
    /// Collects every font whose path matches under the current UI culture, ignoring case.
    /// </summary>
    public void SelectByFontPath(string fontPath, List<Font> res)
    {
      res.Clear();
      if (!string.IsNullOrEmpty(fontPath))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var items = (List<Font>)Items;
          int n = items.Count;
          for (int i = 0; i < n; i++)
          {
            var font = items[i];
            if (ce.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
            {
              res.Add(font);
            }
          }
        }
      }
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public List<Font> SelectEudcByFontPath(string eudcFontPath)
    {
      var res = new List<Font>();
      SelectEudcByFontPath(eudcFontPath, res);
      return res;
    }

    /// <summary>
    /// Experimental. May be changed/removed without any notice in the next service release.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SelectEudcByFontPath(string eudcFontPath, List<Font> res)
    {
      // Clears res, then collects matching EUDC fonts; res stays empty before the first EUDC
      // append.
      res.Clear();
      if (!string.IsNullOrEmpty(eudcFontPath))
      {
        var ce = CultureInfo.CurrentUICulture.CompareInfo;
        lock (_syncRoot)
        {
          var eudcFonts = _eudcFonts;
          if (eudcFonts != null)
          {
            int n = eudcFonts.Count;
            for (int i = 0; i < n; i++)
            {
              var font = eudcFonts[i];
              if (ce.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
              {
                res.Add(font);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Scores candidates from two sources under one lock: each explicit fallback font, then the
    /// styled match of each fallback family name. A font is a candidate if it holds the code point
    /// and passes the embeddable filter; failing that, with allowEudc, its EUDC link for the code
    /// point supplies the candidate. The lowest score wins, and the strict comparison keeps the
    /// earlier candidate on ties, so explicit fallback fonts win equal scores. Returns null when
    /// nothing qualifies.
    /// </summary>
    public Font ChooseFallbackFont(int codePoint, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false, bool allowEudc = false)
    {
      Font res = null;
      lock (_syncRoot)
      {
        // Starting at int.MaxValue lets the first scored candidate always replace the initial null
        // result.
        int resIndex = int.MaxValue;
        var fallbackFonts = _fallbackFonts;
        if (fallbackFonts != null)
        {
          for (int i = 0; i < fallbackFonts.Count; i++)
          {
            var font = fallbackFonts[i];
            Font cand = null;
            if (font.CanEmbed || !embeddable)
            {
              if (font.ContainsCodePoint(codePoint))
              {
                cand = font;                
              }
            }
            if (cand == null && allowEudc)
            {
              var link = font.ChooseEudcFontLink(codePoint, embeddable);
              if (link != null)
              {
                cand = link.Font;
              }
            }
            if (cand != null)
            {
              // baseFont is read here, so it must be non-null once any candidate is found.
              var dindex = CalcFontDiffIndex(baseFont, cand, vertical, false);
              if (dindex < resIndex)
              {
                res = cand;
                resIndex = dindex;
              }
            }
          }
        }

        var _fallbackFontFamilies = this._fallbackFontFamilies;
        for (int i = 0; i < _fallbackFontFamilies.Count; i++)
        {
          var fontFamilyName = _fallbackFontFamilies[i];
          // FindFamilyName re-enters the lock already held here and may return another style of
          // the family when the requested one is missing.
          Font font = FindFamilyName(fontFamilyName, bold, italic);
          if (font != null)
          {
            Font cand = null;
            if (font.CanEmbed || !embeddable)
            {
              if (font.ContainsCodePoint(codePoint))
              {
                cand = font;
              }
            }
            if (cand == null && allowEudc)
            {
              var link = font.ChooseEudcFontLink(codePoint, embeddable);
              if (link != null)
              {
                cand = link.Font;
              }
            }
            if (cand != null)
            {
              var dindex = CalcFontDiffIndex(baseFont, cand, vertical, false);
              if (dindex < resIndex)
              {
                res = cand;
                resIndex = dindex;
              }
            }
          }
        }

      }
      return res;
    }

    /// <summary>
    /// Range form: a font qualifies only if it passes the embeddable filter and holds every code
    /// point in cps from firstIndex to lastIndex, both ends inclusive; EUDC links are not
    /// consulted. Scoring runs in GPOS mode, so fonts without GPOS and fonts whose vertical support
    /// differs from the request cost extra.
    /// </summary>
    internal Font ChooseFallbackFont(int[] cps, int firstIndex, int lastIndex, Font baseFont, bool bold, bool italic, bool vertical =false, bool embeddable=false)
    {
      Font res = null;
      lock (_syncRoot)
      {
        int resIndex = int.MaxValue;
        var fallbackFonts = _fallbackFonts;
        if (fallbackFonts != null)
        {
          for (int i = 0; i < fallbackFonts.Count; i++)
          {
            var font = fallbackFonts[i];
            if (font.CanEmbed || !embeddable)
            {
              // Checks from the last index down and stops at the first missing code point; setting
              // font to null marks the candidate rejected.
              for (int j = lastIndex; j >= firstIndex; j--)
              {
                if (!font.ContainsCodePoint(cps[j]))
                {
                  font = null;
                  break;
                }
              }
            }
            else
            {
              font = null;
            }
            if (font != null)
            {
              var dindex = CalcFontDiffIndex(baseFont, font, vertical, true);
              if (dindex < resIndex)
              {
                res = font;
                resIndex = dindex;
              }
            }
          }
        }

        var _fallbackFontFamilies = this._fallbackFontFamilies;
        for (int i = 0; i < _fallbackFontFamilies.Count; i++)
        {
          var fontFamilyName = _fallbackFontFamilies[i];
          // Re-enters the held lock; the family's styled match is then checked against the whole
          // range exactly as the explicit fallback fonts are.
          Font font = FindFamilyName(fontFamilyName, bold, italic);
          if (font != null)
          {
            if (font.CanEmbed || !embeddable)
            {
              for (int j = lastIndex; j >= firstIndex; j--)
              {
                if (!font.ContainsCodePoint(cps[j]))
                {
                  font = null;
                  break;
                }
              }
            }
            else
            {
              font = null;
            }
            if (font != null)
            {
              var dindex = CalcFontDiffIndex(baseFont, font, vertical, true);
              if (dindex < resIndex)
              {
                res = font;
                resIndex = dindex;
              }
            }
          }
        }
      }
      return res;
    }
    
    // bigger value differences are more expensive
    static int CalcFontDiffIndex(Font src, Font test, bool vertical, bool lookForGPOS)
    {
      // The score is the first PANOSE byte's difference times 256, plus the plain differences of
      // bytes 1 to 9, plus the family class difference, plus penalties. Example: first bytes 2 and
      // 3 and one other byte differing by 4, with the same class and pitch, in non-GPOS mode and
      // not vertical, give 256 + 4 = 260.
      var p1 = src.Panose;
      var p2 = test.Panose;

      // Shifting by 8 multiplies the first byte's difference by 256, so it weighs far more than
      // any single later byte.
      int ares = Math.Abs(p1[0] - p2[0]) << 8;
      for (int i = 1; i < 10; i++)
      {
        ares += Math.Abs(p1[i] - p2[i]);
      }
      ares += Math.Abs((short)src.FamilyClass - (short)test.FamilyClass);
      // A fixed versus proportional pitch mismatch adds 10000, far above the PANOSE distance.
      if (src.IsFixedPitch != test.IsFixedPitch)
        ares += 10000;

      // Single code point mode penalises only a non-vertical candidate for vertical text, adding
      // 50000. GPOS mode adds 20000 for a font without GPOS and 10000 for a vertical mismatch in
      // either direction. Example: vertical text in GPOS mode with a vertical candidate that lacks
      // GPOS adds 20000.
      if (!lookForGPOS)
      {
        if (vertical && !test.IsVerticalFont)
          ares += 50000;
      }
      else
      {
        if (!test.HasGPOS)
          ares += 20000;
        if (vertical != test.IsVerticalFont)
          ares += 10000;
      }

      return ares;
    }

  }
}
