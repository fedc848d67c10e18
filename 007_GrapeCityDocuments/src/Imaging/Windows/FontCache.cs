/*
 * Turns Text.Font objects into DirectWrite FontFace objects and caches them by font ID. FontCache
 * writes a font to bytes with FontWriter and passes them to FontLoader. FontLoader stores the
 * bytes as an in-memory stream and registers itself with the factory as both collection loader and
 * file loader. It then builds a one-font collection whose key is that stream's index, and
 * DirectWrite calls back to turn the key into an enumerator and a stream. FontCache can be shared
 * through AddRef and Release.
 */
using C1.Util.DX;
using C1.Util.DX.DirectWrite;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.IO;
using DWT = C1.Util.DX.DirectWrite;

namespace GrapeCity.Documents.Imaging.Windows
{
  internal class FontCache : IDisposable
  {
    // reference counter
    private RefCounter _refCounter;

    // DirectWrite factory 
    private Factory1 _dwFactory;
    // true if this owns _dwFactory
    private bool _ownFactory;

    // FontFace loaded from memory(FontSubset)
    private Dictionary<int, FontFace> _fontDict;

    // for loading FontFace from memory
    private FontLoader _fontLoader;
    private FontWriter _fontWriter;

    /// <summary>
    /// Creates an isolated DirectWrite factory that this cache owns and disposes.
    /// </summary>
    public FontCache()
    {
      _dwFactory = Factory1.Create(FactoryType.Isolated);
      _ownFactory = true;
      Init();
    }
    /// <summary>
    /// Uses a caller-supplied factory; Dispose only drops the reference to it and leaves disposing
    /// it to the caller.
    /// </summary>
    public FontCache(Factory1 dwFactory)
    {
      _dwFactory = dwFactory ?? throw new ArgumentNullException(nameof(dwFactory));
      Init();
    }

    private void Init()
    {
      _fontDict = new Dictionary<int, FontFace>();
      _refCounter = new RefCounter();
    }

    internal void AddRef()
    {
      _refCounter.AddRef();
    }

    internal void Release()
    {
      // Disposes once the counter's Release reports true, so each holder should pair one AddRef
      // with one Release.
      if (_refCounter.Release()) Dispose();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // A null factory marks an already disposed cache, so repeated calls do nothing; the
      // finalizer passes false, and nothing is released on that path.
      if (disposing && _dwFactory != null)
      {
        DXUtil.Dispose(ref _fontLoader);
        foreach(var e in _fontDict) e.Value.Dispose();
        _fontDict.Clear();
        if (_ownFactory) _dwFactory.Dispose();
        _dwFactory = null;
      }
    }
    ~FontCache()
    {
      Dispose(false);
    }

    public Factory1 DWFactory
    {
      get { return _dwFactory; }
    }

    public FontFace GetFontFace(Text.Font font)
    {
      FontFace fontFace;
      if (!_fontDict.TryGetValue(font.InnerID, out fontFace))
      {
        // Loader and writer are created together on the first cache miss, so checking one covers
        // both.
        if (_fontLoader == null)
        {
          _fontLoader = new FontLoader(_dwFactory);
          _fontWriter = new FontWriter();
        }
        byte[] fontData = _fontWriter.GlyphsToArray(font, null,
          FontSubsetFlags.MinimalSubset | FontSubsetFlags.CmapName | FontSubsetFlags.BitmapGlyphs |
          FontSubsetFlags.DeviceMetrics | FontSubsetFlags.Svg);
        fontFace = _fontLoader.LoadFontFace(fontData);
        // Keyed by InnerID, so a later call with a font of the same ID returns this face without
        // writing the font again.
        _fontDict.Add(font.InnerID, fontFace);
      }
      return fontFace;
    }

    /// <summary>
    /// clears GetFontFace cache
    /// </summary>
    public void Clear()
    {
      // Only the cached faces are released; the loader keeps its streams, so a font requested
      // again gets a new stream at the next index.
      foreach (var e in _fontDict) e.Value.Dispose();
      _fontDict.Clear();
    } // Clear
  }

  internal class FontLoader : CallbackBase, DWT.FontCollectionLoader, DWT.FontFileLoader
  {
    // DirectWrite factory
    Factory _factory;
    // data list for FontFile
    List<FontFileStream> _fontStreams = new List<FontFileStream>();
    // FileEnumerator list
    List<FontFileEnumerator> _enumerators = new List<FontFileEnumerator>();
    // key stream list
    List<DataStream> _keyStreams = new List<DataStream>();
    // decrared FontCollection list
    List<DWT.FontCollection> _fontCollections = new List<DWT.FontCollection>();

    /// <summary>
    /// ctor
    /// </summary>
    public FontLoader(DWT.Factory factory)
    {
      _factory = factory;
    }

    // load font from binary buffer, must use this function to create a temporaty font
    public FontFace LoadFontFace(byte[] fontData)
    {
      // append new resource
      int index = _fontStreams.Count;
      // The count taken before this Add is the new stream's position, e.g. 0 for the first font
      // and 1 for the second, and it becomes the collection key.
      _fontStreams.Add(new FontFileStream(fontData));

      // create font collection key
      var key = new DataStream(sizeof(int), true, true);
      // The key holds just that int, which CreateStreamFromKey reads back.
      key.Write<int>(index);
      key.Position = 0;

      // The loader registers itself with the factory only once, when the first stream is added.
      if (_fontStreams.Count == 1)
      {
        _factory.RegisterFontFileLoader(this);
        _factory.RegisterFontCollectionLoader(this);
      }

      // create FontCollection
      DWT.FontCollection fontColl = DWT.FontCollection.Create(_factory, this, (DataPointer)key);
      // The key stream stays referenced by the loader alongside its collection.
      _keyStreams.Add(key);

      // add collection to list
      _fontCollections.Add(fontColl);

      FontFace fontFace = null;
      // Each collection holds a single font, so family 0 and font 0 are the font just loaded.
      using (DWT.FontFamily fontFamily = fontColl.GetFontFamily(0)) {
        using (DWT.Font font = fontFamily.GetFont(0)) {
          fontFace = font.CreateFontFace();
        }
      }
      return fontFace;
    }

    // DirectWrite.FontCollectionLoader
    DWT.FontFileEnumerator DWT.FontCollectionLoader.CreateEnumeratorFromKey(Factory factory, DataPointer collectionKey)
    {
      FontFileEnumerator fileEnumerator = new FontFileEnumerator(factory, this, collectionKey);
      // Enumerators stay referenced by the loader after being handed to DirectWrite.
      _enumerators.Add(fileEnumerator);
      return fileEnumerator;
    }

    // DirectWrite.FontFileLoader
    DWT.FontFileStream DWT.FontFileLoader.CreateStreamFromKey(DataPointer fontFileReferenceKey)
    {
      // Maps the key back to the stream stored by LoadFontFace.
      int index = DXUtil.Read<int>(fontFileReferenceKey.Pointer);
      return _fontStreams[index];
    }
  }
}
