/*
 * Turns glyph indices into filled vector paths on a C1Graphics. The Create*GlyphsPath methods read
 * TrueType outlines or CFF/CFF2 charstrings, scale font units to ems and place each glyph at its
 * pen position with y negated, through AppendTTGlyphPath or AppendPSGlyphPath. The Draw* methods
 * fill either one combined path or, when the graphics has a glyph path cache, one cached path per
 * glyph moved into place by the transform. Each Draw* method saves the graphics transform first
 * and restores it at the end.
 */
using System.Numerics;
using System.Linq;
using System.Drawing;
using C1.Win.Document.Util;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Common;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Drawing
{
  static class GlyphsRenderer
  {
    /// <summary>
    /// Applied on top of the font-unit-to-em factor; at 1 a path is measured in ems, so the
    /// caller's matrix sets the font size.
    /// </summary>
    static float s_GlyphScale = 1.0f;

    /// <summary>
    /// Appends one closed figure per TrueType contour of quadratic splines, mapping font point (x,
    /// y) to (currX + x*scale, currY - y*scale).
    /// </summary>
    static void AppendTTGlyphPath(GlyphDrawTable.GlyphBase g, PathEx pb, float scale, float currX, float currY)
    {
      g.EnsureContoursUpdated();
      var contours = g.Contours;
      var onCurve = g.IsOnCurve;
      for (int i = 0; i < contours.Length; ++i)
      {
        var contour = contours[i];
        int start = contour.StartPoint;
        int end = contour.EndPoint;
        float pointX, pointY;
        // A figure must begin on an on-curve point: take the first point if it is on-curve, else
        // the last one, and drop it from the loop range so it is not emitted twice.
        if (onCurve.GetBit(start))
        {
          pointX = currX + g.GetX(start) * scale;
          pointY = currY - g.GetY(start) * scale;
          start++;
        }
        else if (onCurve.GetBit(end))
        {
          pointX = currX + g.GetX(end) * scale;
          pointY = currY - g.GetY(end) * scale;
          end--;
        }
        else
        {
          // Both ends are off-curve, so the start is their implied on-curve midpoint; for example,
          // x values 100 and 300 give 200 before scaling.
          pointX = currX + (g.GetX(start) + g.GetX(end)) * scale / 2;
          pointY = currY - (g.GetY(start) + g.GetY(end)) * scale / 2;
        }
        pb.BeginFigure(new PointF(pointX, pointY));
        // Off-curve points take their end from the next point; the last point in range has none,
        // so it curves back to the figure's start point.
        for (int j = start; j <= end; ++j)
        {
          float x = currX + g.GetX(j) * scale;
          float y = currY - g.GetY(j) * scale;
          if (onCurve.GetBit(j))
            pb.AddLine(new PointF(x, y));
          else if (j < end)
          {
            float x1 = currX + g.GetX(j + 1) * scale;
            float y1 = currY - g.GetY(j + 1) * scale;
            // If the next point is on-curve, one quadratic ends on it and ++j skips it; two
            // off-curve points in a row imply an on-curve end at their midpoint.
            if (onCurve.GetBit(j + 1))
            {
              pb.AddQuadraticBezier(new PointF(x, y), new PointF(x1, y1));
              ++j;
            }
            else
              pb.AddQuadraticBezier(new PointF(x, y), new PointF((x + x1) / 2, (y + y1) / 2));
          }
          else
            pb.AddQuadraticBezier(new PointF(x, y), new PointF(pointX, pointY));
        }
        pb.EndFigure(FigureEnd.Closed);
      }
    }

    /// <summary>
    /// Appends cubic CFF outlines, treating command coordinates as absolute and scaling and
    /// negating y as in the TrueType case; command types other than curve, line and move add
    /// nothing.
    /// </summary>
    static void AppendPSGlyphPath(CffCommand[] commands, PathEx pb, float scale, float currX, float currY)
    {
      for (int i = 0; i < commands.Length; ++i)
      {
        var c = commands[i];
        if (c is CffCurveTo)
        {
          var ct = c as CffCurveTo;
          pb.AddBezier(
            new PointF((float)ct.X1 * scale + currX, currY - (float)ct.Y1 * scale),
            new PointF((float)ct.X2 * scale + currX, currY - (float)ct.Y2 * scale),
            new PointF((float)ct.X * scale + currX, currY - (float)ct.Y * scale));
        }
        else if (c is CffLineTo)
        {
          pb.AddLine(new PointF(c.X * scale + currX, currY - c.Y * scale));
        }
        else if (c is CffMoveTo)
        {
          // A move starts a new subpath: the open figure is closed if it has segments, or
          // cancelled if it has only a start point, so no empty figure is left.
          if (pb.FigureStarted)
          {
            if (pb.FigureHasSegments)
              pb.EndFigure(FigureEnd.Closed);
            else
              pb.CancelFigure();
          }
          pb.BeginFigure(new PointF(c.X * scale + currX, currY - c.Y * scale));
        }
      }
      // The last subpath is closed the same way, because the command list need not end with a
      // move.
      if (pb.FigureStarted)
      {
        if (pb.FigureHasSegments)
          pb.EndFigure(FigureEnd.Closed);
        else
          pb.CancelFigure();
      }
    }

    /// <summary>
    /// glyphs and glyphAdvances need at least length entries; advances are in the same em units as
    /// the path and are applied before matrix.
    /// </summary>
    public static void DrawGlyphs(this C1Graphics g, Font font, ushort[] glyphs, float[] glyphAdvances,
      string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      var oldMatrix = g.GetTransform();
      var flippedMatrix = Matrix3x2.Identity;
      // The built paths hold y negated, so this flip restores the font's upward y before matrix
      // maps the glyphs to the target.
      flippedMatrix.M22 = -1;  // flipped vertically
      var cache = g.GetGlyphPathCache();

      if (cache == null)
      {
        // Without a cache, one path with the advances built in is created, filled under a single
        // transform and disposed here.
        using (var path = g.CreateGlyphsPath(font, glyphs, glyphAdvances, length))
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        for (int i = 0; i < length; ++i)
        {
          // Cached paths sit at the origin, so the pen offset lives in flippedMatrix.M31, applied
          // before matrix; for example, advances 0.6 and 0.5 put the third glyph at x 1.1 em.
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          flippedMatrix.M31 += glyphAdvances[i];
        }
      }
      g.SetTransform(oldMatrix);
    }

    /// <summary>
    /// Same flow as the Font overload, but for a bare CFF table.
    /// </summary>
    internal static void DrawGlyphs(this C1Graphics g, CffTable font, ushort[] glyphs, float[] glyphAdvances,
      string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      var oldMatrix = g.GetTransform();
      var flippedMatrix = Matrix3x2.Identity;
      flippedMatrix.M22 = -1;  // flipped vertically
      var cache = g.GetGlyphPathCache();

      if (cache == null)
      {
        using (var path = g.CreateGlyphsPath(font, glyphs, glyphAdvances, length))
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        for (int i = 0; i < length; ++i)
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          var path = cache.GetGlyphPath(g, font, glyphs[i]);
          g.FillPath(path, color);
          flippedMatrix.M31 += glyphAdvances[i];
        }
      }
      g.SetTransform(oldMatrix);
    }

    /// <summary>
    /// Vertical layout: the pen moves down the column by each advance, and glyphVx and glyphVy
    /// offset each glyph from the pen; every array needs length entries.
    /// </summary>
    public static void DrawVertGlyphs(this C1Graphics g, Font font, ushort[] glyphs, float[] glyphAdvances,
      float[] glyphVx, float[] glyphVy,
      string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      var oldMatrix = g.GetTransform();
      var flippedMatrix = Matrix3x2.Identity;
      flippedMatrix.M22 = -1;  // flipped vertically
      var cache = g.GetGlyphPathCache();

      if (cache == null)
      {
        using (var path = g.CreateVertGlyphsPath(font, glyphs, glyphAdvances, glyphVx, glyphVy, length))
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        for (int i = 0; i < length; ++i)
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          var path = cache.GetVertGlyphPath(g, font, glyphs[i], glyphVx[i], glyphVy[i]);
          g.FillPath(path, color);
          // Subtracting from M32 after the flip matches CreateVertGlyphsPath adding the advance to
          // the unflipped y, so both branches put glyph i in the same place.
          flippedMatrix.M32 -= glyphAdvances[i];
        }
      }
      g.SetTransform(oldMatrix);
    }

    /// <summary>
    /// Same flow as the Font overload of DrawVertGlyphs, but for a bare CFF table.
    /// </summary>
    public static void DrawVertGlyphs(this C1Graphics g, CffTable font, ushort[] glyphs, float[] glyphAdvances,
      float[] glyphVx, float[] glyphVy,
      string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      var oldMatrix = g.GetTransform();
      var flippedMatrix = Matrix3x2.Identity;
      flippedMatrix.M22 = -1;  // flipped vertically
      var cache = g.GetGlyphPathCache();

      if (cache == null)
      {
        using (var path = g.CreateVertGlyphsPath(font, glyphs, glyphAdvances, glyphVx, glyphVy, length))
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          g.FillPath(path, color);
        }
      }
      else
      {
        for (int i = 0; i < length; ++i)
        {
          g.SetTransform(Matrix3x2.Multiply(flippedMatrix, matrix));
          var path = cache.GetVertGlyphPath(g, font, glyphs[i], glyphVx[i], glyphVy[i]);
          g.FillPath(path, color);
          flippedMatrix.M32 -= glyphAdvances[i];
        }
      }
      g.SetTransform(oldMatrix);
    }

    /// <summary>
    /// Builds one path for length glyphs laid left to right from x 0; nonzero winding fill keeps
    /// overlapping contours filled.
    /// </summary>
    public static PathEx CreateGlyphsPath(this C1Graphics g, Font font, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      var pb = g.CreatePath();
      pb.SetFillMode(FillMode.Winding);
      // Converts font units to ems: with UnitsPerEm 2048, a point at x 1024 lands at 0.5.
      float scale = s_GlyphScale / font.UnitsPerEm;
      float currX = 0;
      if (!font.PostScript)
      {
        var glyfDraw = font.CreateFontTables(TableTag.GlyfDraw).GlyfDraw;
        for (var i = 0; i < length; ++i)
        {
          var gi = glyfDraw.Glyphs[glyphs[i]];
          // A glyph with no outline entry adds nothing but still advances the pen.
          if (gi != null)
            AppendTTGlyphPath(gi, pb, scale, currX, 0);
          currX += glyphAdvances[i];
        }
      }
      else
      {
        var tables = font.CreateFontTables(TableTag.CFF, TableTag.CFF2);
        var cff = tables.Cff;
        var cff2 = tables.Cff2;
        for (var i = 0; i < length; ++i)
        {
          CffCommand[] commands;
          // CFF2 outlines are used when present; otherwise the CFF table is read.
          if (cff2 != null)
            commands = cff2.CharStrings[glyphs[i]].GetCommands(cff2);
          else
            commands = cff.CharStrings[glyphs[i]].GetCommands(cff);
          AppendPSGlyphPath(commands, pb, scale, currX, 0);
          currX += glyphAdvances[i];
        }
      }
      pb.Close();
      return pb;
    }

    public static PathEx CreateGlyphsPath(this C1Graphics g, CffTable font, ushort[] glyphs, float[] glyphAdvances, int length)
    {
      var pb = g.CreatePath();
      pb.SetFillMode(FillMode.Winding);
      // CharSpaceToEm converts this table's charstring units to ems, replacing the UnitsPerEm
      // division.
      float scale = s_GlyphScale * font.CharSpaceToEm;
      float currX = 0;
      for (var i = 0; i < length; ++i)
      {
        var commands = font.CharStrings[glyphs[i]].GetCommands(font);
        AppendPSGlyphPath(commands, pb, scale, currX, 0);
        currX += glyphAdvances[i];
      }
      pb.Close();
      return pb;
    }
    /// <summary>
    /// Stacks glyphs down a column: currY grows by each advance, and each glyph is shifted by its
    /// glyphVx and glyphVy.
    /// </summary>
    public static PathEx CreateVertGlyphsPath(this C1Graphics g, Font font, ushort[] glyphs, float[] glyphAdvances,
      float[] glyphVx, float[] glyphVy, int length)
    {
      var pb = g.CreatePath();
      pb.SetFillMode(FillMode.Winding);
      float scale = s_GlyphScale / font.UnitsPerEm;
      float currY = 0;
      if (!font.PostScript)
      {
        var tables = font.CreateFontTables(TableTag.GlyfDraw, TableTag.hmtx, TableTag.vmtx);
        var glyfDraw = tables.GlyfDraw;
        var hmtx = tables.Hmtx;
        var vmtx = tables.Vmtx;
        for (var i = 0; i < length; ++i)
        {
          int gid = glyphs[i];
          var gi = glyfDraw.Glyphs[gid];
          if (gi != null)
            AppendTTGlyphPath(gi, pb, scale, -glyphVx[i], currY + glyphVy[i]);
          currY += glyphAdvances[i];
        }
      }
      else
      {
        var tables = font.CreateFontTables(TableTag.CFF, TableTag.CFF2, TableTag.hmtx, TableTag.VORG, TableTag.vmtx);

        var cff = tables.Cff;
        var cff2 = tables.Cff2;
        var hmtx = tables.Hmtx;
        var vorg = tables.Vorg;
        var vmtx = tables.Vmtx;
        // Half the horizontal advance centers the glyph on the column; when hmtx is absent it
        // keeps its previous value, which is 0 for the first glyph.
        var halfAdvW = 0.0f;

        for (var i = 0; i < length; ++i)
        {
          int gid = glyphs[i];
          CffCommand[] commands;
          // ymax ends up as the glyph's vertical origin in font units, the font y that lands on
          // the pen position.
          float ymax;

          if (cff2 != null)
          {
            var cs = cff2.CharStrings[gid];
            commands = cs.GetCommands(cff2);
            ymax = cs.YMax;
          }
          else
          {
            var cs = cff.CharStrings[gid];
            commands = cs.GetCommands(cff);
            ymax = cs.YMax;
          }
          if (hmtx != null)
            halfAdvW = scale * hmtx.GetAdvanceWidth(gid) * 0.5f;
          // For vertical fonts:
          // If there is a VORG table, all blind leading values MUST be ignored, and the value from the VORG table MUST be used.
          // Otherwise: If the font has a 'vmtx' table, use the tsb metric from the 'vmtx' table to determine the vertical origin.
          // Otherwise: Use the font's typographic ascender value.
          if (vorg != null)
            ymax = vorg.GetVertOriginY(gid);
          else if (vmtx != null)
            ymax += vmtx.GetTopSideBearing(gid);
          else
            ymax = font.TypoAscender;

          // For example, UnitsPerEm 1000, advance width 1000 and VORG 880 give an x offset of
          // glyphVx - 0.5 and a y offset of 0.88 + currY - glyphVy, so font y 880 maps exactly to
          // currY - glyphVy.
          AppendPSGlyphPath(commands, pb, scale, glyphVx[i] - halfAdvW, ymax * scale + currY - glyphVy[i]);
          currY += glyphAdvances[i];
        }
      }
      pb.Close();
      return pb;
    }

    public static PathEx CreateVertGlyphsPath(this C1Graphics g, CffTable font, ushort[] glyphs, float[] glyphAdvances,
      float[] glyphVx, float[] glyphVy, int length)
    {
      var pb = g.CreatePath();
      pb.SetFillMode(FillMode.Winding);
      float scale = s_GlyphScale * font.CharSpaceToEm;
      float currX = 0;
      for (var i = 0; i < length; ++i)
      {
        var commands = font.CharStrings[glyphs[i]].GetCommands(font);
        // Same placement as the TrueType branch, with currX holding the running vertical pen
        // position.
        AppendPSGlyphPath(commands, pb, scale, -glyphVx[i], currX + glyphVy[i]);
        currX += glyphAdvances[i];
      }
      pb.Close();
      return pb;
    }
  }
}
