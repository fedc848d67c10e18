/*
 * Caches glyph outline paths so each glyph is built only once. Paths are keyed first by the font
 * object, then by glyph index. On a miss, the path is built through the GlyphsRenderer extension
 * methods on the given graphics, using the one-element scratch arrays below. Horizontal and
 * vertical lookups share one dictionary, and Dispose releases every cached path.
 */
using GrapeCity.Documents.Text;
using C1.Win.Document.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  class GlyphPathCache : IGlyphPathCache, IDisposable
  {
    /// <summary>
    /// The outer key is the Font or CffTable instance itself, so a lookup depends on that object's
    /// equality; the inner key is the glyph index.
    /// </summary>
    Dictionary<object, Dictionary<ushort, PathEx>> _paths = new Dictionary<object, Dictionary<ushort, PathEx>>();
    /// <summary>
    /// One-element buffers refilled on each miss and passed to the path builders with a length of
    /// 1.
    /// </summary>
    ushort[] _glyphs = new ushort[1];
    float[] _glyphVx = new float[1];
    float[] _glyphVy = new float[1];
    /// <summary>
    /// Never written, so it stays 0 and no advance is built into a cached path; the renderer moves
    /// the pen through the transform instead.
    /// </summary>
    float[] _glyphAdvances = new float[1];

    public void Dispose()
    {
      foreach (var d in _paths.Values)
      {
        foreach (var p in d.Values)
          p.Dispose();
      }
      // Cleared after the paths are disposed, so any later lookup fails on the null dictionary
      // instead of returning a disposed path.
      _paths = null;
    }

    public PathEx GetGlyphPath(C1Graphics graphics, Font font, ushort glyphIndex)
    {
      Dictionary<ushort, PathEx> d;
      if (!_paths.TryGetValue(font, out d))
      {
        d = new Dictionary<ushort, PathEx>();
        _paths.Add(font, d);
      }

      PathEx result;
      if (!d.TryGetValue(glyphIndex, out result))
      {
        this._glyphs[0] = glyphIndex;
        result = graphics.CreateGlyphsPath(font, this._glyphs, this._glyphAdvances, 1);
        d.Add(glyphIndex, result);
      }
      return result;
    }

    public PathEx GetGlyphPath(C1Graphics graphics, CffTable font, ushort glyphIndex)
    {
      Dictionary<ushort, PathEx> d;
      if (!_paths.TryGetValue(font, out d))
      {
        d = new Dictionary<ushort, PathEx>();
        _paths.Add(font, d);
      }

      PathEx result;
      if (!d.TryGetValue(glyphIndex, out result))
      {
        this._glyphs[0] = glyphIndex;
        result = graphics.CreateGlyphsPath(font, this._glyphs, this._glyphAdvances, 1);
        d.Add(glyphIndex, result);
      }
      return result;
    }

    public PathEx GetVertGlyphPath(C1Graphics graphics, Font font, ushort glyphIndex, float glyphVx, float glyphVy)
    {
      Dictionary<ushort, PathEx> d;
      if (!_paths.TryGetValue(font, out d))
      {
        d = new Dictionary<ushort, PathEx>();
        _paths.Add(font, d);
      }

      PathEx result;
      // The offsets only shape a path built on a miss; later calls for the same font and glyph get
      // the cached path, whatever glyphVx and glyphVy they pass.
      if (!d.TryGetValue(glyphIndex, out result))
      {
        this._glyphs[0] = glyphIndex;
        this._glyphVx[0] = glyphVx;
        this._glyphVy[0] = glyphVy;
        result = graphics.CreateVertGlyphsPath(font, this._glyphs, this._glyphAdvances, this._glyphVx, this._glyphVy, 1);
        d.Add(glyphIndex, result);
      }
      return result;
    }

    public PathEx GetVertGlyphPath(C1Graphics graphics, CffTable font, ushort glyphIndex, float glyphVx, float glyphVy)
    {
      Dictionary<ushort, PathEx> d;
      if (!_paths.TryGetValue(font, out d))
      {
        d = new Dictionary<ushort, PathEx>();
        _paths.Add(font, d);
      }

      PathEx result;
      if (!d.TryGetValue(glyphIndex, out result))
      {
        this._glyphs[0] = glyphIndex;
        this._glyphVx[0] = glyphVx;
        this._glyphVy[0] = glyphVy;
        result = graphics.CreateVertGlyphsPath(font, this._glyphs, this._glyphAdvances, this._glyphVx, this._glyphVy, 1);
        d.Add(glyphIndex, result);
      }
      return result;
    }
  }
}
