#if CONFIG_OPENTYPE
#pragma warning disable 0169 // never used
using System;
using System.Collections.Generic;
namespace C1.Util
{
public partial class FontSubSet
{
  private static bool UpdateGlyphClass(
    FontSubSet.GlyphClassDef[] cDefs,
    GlyphInfo gi,
    FontSubSet fss,
    int cp,
    ref GlyphInfo ljGlyph,
    ref bool rightJoinCausing)
  {
    GlyphInfo glyphInfo = null;
    bool flag = false;
    if (((int) gi.BidiLevel & 1) != 0)
    {
      int mirroringCodePoint = UCDTables.GetMirroringCodePoint(cp);
      if (mirroringCodePoint != 0)
        cp = mirroringCodePoint;
      BidiClass bidiClass = UCDTables.GetBidiClass(cp);
      if (bidiClass == BidiClass.AN || bidiClass == BidiClass.EN || bidiClass == BidiClass.L)
      {
        gi.Flags |= GlyphFlags.NoKerning;
      }
      else
      {
        switch (UCDTables.GetJoiningType(cp))
        {
          case JoiningType.C:
            if (ljGlyph != null)
              ljGlyph.Flags |= GlyphFlags.XL;
            flag = true;
            break;
          case JoiningType.D:
            if (ljGlyph != null)
              ljGlyph.Flags |= GlyphFlags.XL;
            if (rightJoinCausing)
              gi.Flags |= GlyphFlags.XR;
            glyphInfo = gi;
            flag = true;
            break;
          case JoiningType.L:
            glyphInfo = gi;
            flag = true;
            break;
          case JoiningType.R:
            if (ljGlyph != null)
              ljGlyph.Flags |= GlyphFlags.XL;
            if (!rightJoinCausing)
              break;
            gi.Flags |= GlyphFlags.XR;
            break;
          case JoiningType.T:
            glyphInfo = ljGlyph;
            flag = rightJoinCausing;
            break;
        }
      }
    }
    else
    {
      BidiClass bidiClass = UCDTables.GetBidiClass(cp);
      if (bidiClass == BidiClass.R || bidiClass == BidiClass.AL)
        gi.Flags |= GlyphFlags.NoKerning;
    }
    ljGlyph = glyphInfo;
    rightJoinCausing = flag;
    ushort glyphIndex;
    if (!UCDTables.IsBidiFormattingCharacter(cp))
    {
      glyphIndex = fss.GetMetrics((char) cp, false).Index;
    }
    else
    {
      gi.Flags |= GlyphFlags.NoAdvance;
      glyphIndex = fss.GetMetrics(' ', false).Index;
    }
    gi.GlyphIndex = glyphIndex;
    return FontSubSet.UpdateGlyphClass(cDefs, gi);
  }

  private static bool UpdateGlyphClass(FontSubSet.GlyphClassDef[] cDefs, GlyphInfo gi)
  {
    if (cDefs != null)
    {
      gi.Flags &= ~(GlyphFlags.BaseClass | GlyphFlags.LigatureClass | GlyphFlags.MarkClass);
      switch (cDefs[(int) gi.GlyphIndex])
      {
        case FontSubSet.GlyphClassDef.Base:
          gi.Flags |= GlyphFlags.BaseClass;
          break;
        case FontSubSet.GlyphClassDef.Ligature:
          gi.Flags |= GlyphFlags.LigatureClass;
          break;
        case FontSubSet.GlyphClassDef.Mark:
          gi.Flags |= GlyphFlags.MarkClass;
          return true;
      }
    }
    return false;
  }

  private bool CheckLookupFlags(GlyphInfo gi, FontSubSet.Lookup lookup)
  {
    switch (gi.Flags & GlyphFlags.MarkClass)
    {
      case GlyphFlags.BaseClass:
        return !lookup.IgnoreBaseGlyphs;
      case GlyphFlags.LigatureClass:
        return !lookup.IgnoreLigatures;
      case GlyphFlags.MarkClass:
        if (lookup.IgnoreMarks)
          return false;
        break;
    }
    return true;
  }

  private HashSet<int> PrepareGSubLookups(
    FontSubSet.TextFormat format,
    FontSubSet.LangSysTable langSys,
    bool sideways,
    out Dictionary<int, int> lookupAltDict)
  {
    lookupAltDict = null;
    this._vertLookupIndices.Clear();
    this._mediLookupIndices.Clear();
    this._finaLookupIndices.Clear();
    this._initLookupIndices.Clear();
    this._isolLookupIndices.Clear();
    ushort[] featureIndices = langSys.FeatureIndices;
    FontSubSet.FeatureTable[] features = this._gsubFeatures;
    HashSet<FontSubSet.FeatureTag> stringSet = new HashSet<FontSubSet.FeatureTag>()
    {
      FontSubSet.FeatureTag.abvf,
      FontSubSet.FeatureTag.abvs,
      FontSubSet.FeatureTag.blws,
      FontSubSet.FeatureTag.calt,
      FontSubSet.FeatureTag.ccmp,
      FontSubSet.FeatureTag.clig,
      FontSubSet.FeatureTag.fin2,
      FontSubSet.FeatureTag.fin3,
      FontSubSet.FeatureTag.fina,
      FontSubSet.FeatureTag.init,
      FontSubSet.FeatureTag.isol,
      FontSubSet.FeatureTag.haln,
      FontSubSet.FeatureTag.liga,
      FontSubSet.FeatureTag.ljmo,
      FontSubSet.FeatureTag.locl,
      FontSubSet.FeatureTag.med2,
      FontSubSet.FeatureTag.medi,
      FontSubSet.FeatureTag.mset,
      FontSubSet.FeatureTag.pres,
      FontSubSet.FeatureTag.psts,
      FontSubSet.FeatureTag.rclt,
      FontSubSet.FeatureTag.rlig,
      FontSubSet.FeatureTag.stch,
      FontSubSet.FeatureTag.tjmo,
      FontSubSet.FeatureTag.vjmo
    };
    int featureIndex;
    if (this._verticalDirection && !sideways)
    {
      bool flag = false;
      for (int index = 0; index < featureIndices.Length; ++index)
      {
        featureIndex = (int) featureIndices[index];
        if (features[featureIndex].Tag == FontSubSet.FeatureTag.vrt2)
        {
          flag = true;
          break;
        }
      }
      if (flag)
      {
        stringSet.Add(FontSubSet.FeatureTag.vrt2);
      }
      else
      {
        stringSet.Add(FontSubSet.FeatureTag.vert);
        stringSet.Add(FontSubSet.FeatureTag.vrtr);
      }
    }
    if (langSys.ReqFeatureIndex >= (ushort) 0)
      stringSet.Add(features[(int) langSys.ReqFeatureIndex].Tag);
    FontSubSet.FontFeature[] fontFeatures = format.FontFeatures;
    if (fontFeatures != null)
    {
      for (int index1 = 0; index1 < fontFeatures.Length; ++index1)
      {
        FontSubSet.FontFeature fontFeature = fontFeatures[index1];
        if (fontFeature != null)
        {
          if (!fontFeature.Enabled)
          {
            stringSet.Remove(fontFeature.FeatureTag);
          }
          else
          {
            stringSet.Add(fontFeature.FeatureTag);
            int innerValue = fontFeature.InnerValue;
            if (lookupAltDict != null || innerValue < -1 || innerValue > 1)
            {
              for (int index2 = 0; index2 < featureIndices.Length; ++index2)
              {
                FontSubSet.FeatureTable featureTable = features[(int) featureIndices[index2]];
                if (featureTable.Tag == fontFeature.FeatureTag)
                {
                  ushort[] lookupIndices = featureTable.LookupIndices;
                  if (innerValue < -1 || innerValue > 1)
                  {
                    if (lookupAltDict == null)
                      lookupAltDict = new Dictionary<int, int>();
                    for (int index3 = 0; index3 < lookupIndices.Length; ++index3)
                      lookupAltDict[(int) lookupIndices[index3]] = innerValue;
                    break;
                  }
                  for (int index4 = 0; index4 < lookupIndices.Length; ++index4)
                    lookupAltDict.Remove((int) lookupIndices[index4]);
                  break;
                }
              }
            }
          }
        }
      }
    }
    HashSet<int> intSet = new HashSet<int>();
    bool flag1 = false;
    for (int index = 0; index < featureIndices.Length; ++index)
    {
      featureIndex = (int) featureIndices[index];
      FontSubSet.FeatureTable featureTable = features[featureIndex];
      FontSubSet.FeatureTag tag = featureTable.Tag;
      if (stringSet.Contains(tag))
      {
        bool flag2 = tag == FontSubSet.FeatureTag.vert && this._vertLookupIndices.Count == 0 || tag == FontSubSet.FeatureTag.vrt2;
        if (flag2)
          this._vertLookupIndices.Clear();
        bool flag3 = tag == FontSubSet.FeatureTag.medi;
        bool flag4 = tag == FontSubSet.FeatureTag.fina;
        bool flag5 = tag == FontSubSet.FeatureTag.init;
        bool flag6 = tag == FontSubSet.FeatureTag.isol;
        foreach (int lookupIndex in featureTable.LookupIndices)
        {
          intSet.Add(lookupIndex);
          if (flag2)
            this._vertLookupIndices.Add(lookupIndex);
          if (flag3)
            this._mediLookupIndices.Add(lookupIndex);
          if (flag4)
            this._finaLookupIndices.Add(lookupIndex);
          if (flag5)
            this._initLookupIndices.Add(lookupIndex);
          if (flag6)
            this._isolLookupIndices.Add(lookupIndex);
          flag1 = true;
        }
      }
    }
    return flag1 ? intSet : null;
  }

  private void ApplyGSub()
  {
    GlyphInfo glyphInfo1 = this._clusterMap[0];
    while (glyphInfo1 != null)
    {
      GlyphInfo glyphInfo2 = glyphInfo1;
      GlyphInfo gSubRunStart = glyphInfo1.NextGlyph;
      for (; gSubRunStart != null && !gSubRunStart.GSubRunStart; gSubRunStart = gSubRunStart.NextGlyph)
        glyphInfo2 = gSubRunStart;
      FontSubSet.LangSysTable langSys = glyphInfo1.LangSys;
      if (langSys != null)
      {
        int codePointIndex = glyphInfo1.CodePointIndex;
        FontSubSet.TextFormat format = this._formats[codePointIndex];
        bool sideways = (this._cpFlags[codePointIndex] & FontSubSet.CodePointFlags.SidewaysIfNotTransformed) == FontSubSet.CodePointFlags.Sideways;
        Dictionary<int, int> lookupAltDict;
        HashSet<int> intSet = this.PrepareGSubLookups(format, langSys, sideways, out lookupAltDict);
        if (intSet != null)
        {
          List<FontSubSet.GSubLookup> gsubLookups = this._gsubLookups;
          for (int index = 0; index < gsubLookups.Count; ++index)
          {
            if (intSet.Contains(index))
            {
              FontSubSet.GSubLookup lookup = gsubLookups[index];
              if (lookup.Type != FontSubSet.GSubLookupType.ReverseChainedSingle)
              {
                this._isVertLookup = this._vertLookupIndices.Contains(index);
                this._isMediLookup = this._mediLookupIndices.Contains(index);
                this._isFinaLookup = this._finaLookupIndices.Contains(index);
                this._isInitLookup = this._initLookupIndices.Contains(index);
                this._isIsolLookup = this._isolLookupIndices.Contains(index);
                int altParam = 1;
                int num;
                if (lookupAltDict != null && lookupAltDict.TryGetValue(index, out num))
                  altParam = num;
                GlyphInfo gi = glyphInfo1;
                do
                {
                  gi = this.ApplyGSubLookup(gi, lookup, altParam);
                }
                while (gi != gSubRunStart);
              }
              else
              {
                GlyphInfo gi = glyphInfo2;
                do
                {
                  if (this.CheckLookupFlags(gi, lookup))
                    gi = this.ApplyReverseChainedSingle(gi, lookup);
                  gi = !gi.GSubRunStart ? gi.PrevGlyph : null;
                }
                while (gi != null);
              }
            }
          }
        }
      }
      glyphInfo1 = gSubRunStart;
    }
  }

  private GlyphInfo ApplyGSubLookup(GlyphInfo gi, FontSubSet.GSubLookup lookup, int altParam)
  {
    if (!this.CheckLookupFlags(gi, lookup))
      return gi.NextGlyph;
    switch (gi.Flags & GlyphFlags.XM)
    {
      case GlyphFlags.None:
        if (this._isFinaLookup || this._isInitLookup || this._isMediLookup)
          return gi.NextGlyph;
        break;
      case GlyphFlags.XR:
        if (this._isIsolLookup || this._isInitLookup || this._isMediLookup)
          return gi.NextGlyph;
        break;
      case GlyphFlags.XL:
        if (this._isFinaLookup || this._isIsolLookup || this._isMediLookup)
          return gi.NextGlyph;
        break;
      case GlyphFlags.XM:
        if (this._isFinaLookup || this._isIsolLookup || this._isInitLookup)
          return gi.NextGlyph;
        break;
    }
    switch (lookup.Type)
    {
      case FontSubSet.GSubLookupType.Single:
        gi = this.ApplySingle(gi, lookup);
        break;
      case FontSubSet.GSubLookupType.Multiple:
        gi = this.ApplyMultiple(gi, lookup);
        break;
      case FontSubSet.GSubLookupType.Alternate:
        gi = this.ApplyAlternate(gi, lookup, altParam);
        break;
      case FontSubSet.GSubLookupType.Ligature:
        gi = this.ApplyLigature(gi, lookup);
        break;
      case FontSubSet.GSubLookupType.Contextual:
        gi = this.ApplyContextual(gi, lookup, altParam);
        break;
      case FontSubSet.GSubLookupType.ChainedContextual:
        gi = this.ApplyChainedContextual(gi, lookup, altParam);
        break;
      case FontSubSet.GSubLookupType.ReverseChainedSingle:
        gi = this.ApplyReverseChainedSingle(gi, lookup);
        break;
      default:
        gi = gi.NextGlyph;
        break;
    }
    return gi;
  }

  private GlyphInfo ApplySingle(GlyphInfo gi, FontSubSet.GSubLookup lookup)
  {
    ushort glyphIndex = gi.GlyphIndex;
    bool flag = false;
    for (int index = 0; index < lookup.Substitutions.Count; ++index)
    {
      FontSubSet.Substitution substitution = lookup.Substitutions[index];
      if (substitution.SubstFormat == 1)
      {
        FontSubSet.SingleSubstitution1 singleSubstitution1 = (FontSubSet.SingleSubstitution1) substitution;
        if (singleSubstitution1.Coverage.Contains(glyphIndex))
        {
          gi.GlyphIndex = (ushort) (glyphIndex + singleSubstitution1.Delta);
          flag = true;
          break;
        }
      }
      else if (substitution.SubstFormat == 2)
      {
        FontSubSet.SingleSubstitution2 singleSubstitution2 = (FontSubSet.SingleSubstitution2) substitution;
        int glyphIndex1 = singleSubstitution2.Coverage.IndexOf(glyphIndex);
        if (glyphIndex1 >= 0)
        {
          gi.GlyphIndex = singleSubstitution2.Glyphs[glyphIndex1];
          flag = true;
          break;
        }
      }
    }
    if (flag)
    {
      int codePointIndex;
      if (this._isVertLookup)
      {
        codePointIndex = gi.CodePointIndex;
        FontSubSet.CodePointFlags[] cpFlags = this._cpFlags;
        GlyphInfo[] clusterMap = this._clusterMap;
        while (codePointIndex > 0 && ((cpFlags[codePointIndex] & FontSubSet.CodePointFlags.GraphemeStart) == FontSubSet.CodePointFlags.None || clusterMap[codePointIndex].CodePointIndex < codePointIndex))
          --codePointIndex;
        FontSubSet.CodePointFlags cpFlag = cpFlags[codePointIndex];
        if ((cpFlag & FontSubSet.CodePointFlags.UprightIfTransformed) != FontSubSet.CodePointFlags.None)
        {
          FontSubSet.CodePointFlags cpFlags1 = cpFlag & ~(FontSubSet.CodePointFlags.Sideways | FontSubSet.CodePointFlags.UprightIfTransformed);
          cpFlags[codePointIndex] = cpFlags1;
        }
      }
      FontSubSet.UpdateGlyphClass(this._classDefs, gi);
    }
    return gi.NextGlyph;
  }

  private GlyphInfo ApplyMultiple(GlyphInfo gi, FontSubSet.GSubLookup lookup)
  {
    GlyphInfo nextGlyph1 = gi.NextGlyph;
    for (int index = 0; index < lookup.Substitutions.Count; ++index)
    {
      if (lookup.Substitutions[index] is FontSubSet.MultipleSubstitution substitution)
      {
        int num1 = substitution.Coverage.IndexOf(gi.GlyphIndex);
        if (num1 >= 0)
        {
          ushort[] sequence = substitution.Sequences[num1];
          int length = sequence.Length;
          if (length > 0)
          {
            ushort glyphIndex1 = gi.GlyphIndex;
            bool xr = (gi.Flags & GlyphFlags.XR) != GlyphFlags.None;
            bool xl = (gi.Flags & GlyphFlags.XL) != GlyphFlags.None;
            gi.Flags &= ~(GlyphFlags.XR | GlyphFlags.XL);
            GlyphInfo glyphInfo1 = null;
            FontSubSet.GlyphClassDef[] classDefs = this._classDefs;
            gi.GlyphIndex = sequence[0];
            if (!FontSubSet.UpdateGlyphClass(classDefs, gi))
            {
              glyphInfo1 = gi;
              if (xr)
                gi.Flags |= GlyphFlags.XR;
              if (xl | xr)
              {
                gi.Flags |= GlyphFlags.XL;
                xr = true;
              }
            }
            GlyphInfo glyphInfo2 = gi;
            bool flag1 = gi.BaseGlyph == null;
            this._glyphCount += length - 1;
            bool noKerning = gi.NoKerning;
            GlyphInfo baseGlyph = gi;
            if (flag1)
            {
              for (GlyphInfo nextGlyph2 = gi.NextGlyph; nextGlyph2 != null && nextGlyph2.LigatureGlyphIndex == glyphIndex1 && nextGlyph2.LigatureComponentIndex == (byte) 0 && nextGlyph2.BaseGlyph == baseGlyph; nextGlyph2 = gi.NextGlyph)
              {
                gi = nextGlyph2;
                gi.LigatureGlyphIndex = (ushort) 0;
                gi.LigatureComponentIndex = (byte) 0;
              }
            }
            for (int index1 = 1; index1 < length; ++index1)
            {
              glyphInfo2 = new GlyphInfo()
              {
                CodePointIndex = baseGlyph.CodePointIndex,
                ExtraCodePointCount = baseGlyph.ExtraCodePointCount,
                BaseGlyph = baseGlyph.BaseGlyph,
                LigatureGlyphIndex = baseGlyph.LigatureGlyphIndex,
                GlyphIndex = sequence[index1],
                BidiLevel = baseGlyph.BidiLevel
              };
              if (!FontSubSet.UpdateGlyphClass(classDefs, glyphInfo2))
              {
                glyphInfo1 = glyphInfo2;
                if (xr)
                  glyphInfo2.Flags |= GlyphFlags.XR;
                if (xl | xr)
                {
                  glyphInfo2.Flags |= GlyphFlags.XL;
                  xr = true;
                }
              }
              glyphInfo2.LigatureComponentIndex = !flag1 ? baseGlyph.LigatureComponentIndex : (byte) index1;
              if (noKerning)
                glyphInfo2.Flags |= GlyphFlags.NoKerning;
              GlyphInfo nextGlyph3 = gi.NextGlyph;
              gi.NextGlyph = glyphInfo2;
              glyphInfo2.PrevGlyph = gi;
              glyphInfo2.NextGlyph = nextGlyph3;
              gi = glyphInfo2;
              if (nextGlyph3 != null)
              {
                nextGlyph3.PrevGlyph = gi;
                if (flag1)
                {
                  for (GlyphInfo nextGlyph4 = nextGlyph3; nextGlyph4 != null && nextGlyph4.LigatureGlyphIndex == glyphIndex1 && nextGlyph4.LigatureComponentIndex == (byte) index1 && nextGlyph4.BaseGlyph == baseGlyph; nextGlyph4 = gi.NextGlyph)
                  {
                    gi = nextGlyph4;
                    gi.LigatureGlyphIndex = (ushort) 0;
                    gi.LigatureComponentIndex = (byte) 0;
                    gi.BaseGlyph = glyphInfo2;
                  }
                }
              }
            }
            if (xr && !xl && glyphInfo1 != null)
              glyphInfo1.Flags &= ~GlyphFlags.XL;
            if (flag1)
            {
              for (GlyphInfo nextGlyph5 = gi.NextGlyph; nextGlyph5 != null && nextGlyph5.BaseGlyph == baseGlyph; nextGlyph5 = gi.NextGlyph)
              {
                gi = nextGlyph5;
                gi.LigatureGlyphIndex = (ushort) 0;
                gi.LigatureComponentIndex = (byte) 0;
                gi.BaseGlyph = glyphInfo2;
              }
            }
            return nextGlyph1;
          }
        }
      }
    }
    return nextGlyph1;
  }

  private GlyphInfo ApplyAlternate(GlyphInfo gi, FontSubSet.GSubLookup lookup, int altParam)
  {
    ushort glyphIndex = gi.GlyphIndex;
    for (int index1 = 0; index1 < lookup.Substitutions.Count; ++index1)
    {
      if (lookup.Substitutions[index1] is FontSubSet.AlternateSubstitution substitution)
      {
        int index2 = substitution.Coverage.IndexOf(glyphIndex);
        if (index2 >= 0)
        {
          ushort[] sequence = substitution.Sequences[index2];
          if (altParam > 0)
          {
            --altParam;
            if (altParam < sequence.Length)
              gi.GlyphIndex = sequence[altParam];
          }
          else
          {
            altParam = -(altParam + 1);
            if (altParam >= sequence.Length)
              altParam = sequence.Length - 1;
            if (altParam >= 0)
              gi.GlyphIndex = sequence[altParam];
          }
          FontSubSet.UpdateGlyphClass(this._classDefs, gi);
          break;
        }
      }
    }
    return gi.NextGlyph;
  }

  private GlyphInfo ApplyLigature(GlyphInfo gi, FontSubSet.GSubLookup lookup)
  {
    GlyphInfo gi1 = gi;
    for (int index = 0; index < lookup.Substitutions.Count; ++index)
    {
      if (lookup.Substitutions[index] is FontSubSet.LigatureSubstitution substitution)
      {
        int num1 = substitution.Coverage.IndexOf(gi1.GlyphIndex);
        if (num1 >= 0)
        {
          ushort ligatureGlyphIndex = gi1.LigatureGlyphIndex;
          byte ligatureComponentIndex = gi1.LigatureComponentIndex;
          foreach (FontSubSet.Ligature sequence in substitution.Sequences[num1])
          {
            GlyphInfo glyphInfo1 = gi1;
            gi = gi1.NextGlyph;
            ushort[] components = sequence.Components;
            int length = components.Length;
            bool flag1 = (gi1.Flags & GlyphFlags.XR) != GlyphFlags.None;
            bool flag2 = (gi1.Flags & GlyphFlags.XL) != GlyphFlags.None;
            bool flag3 = flag2;
            bool flag4 = true;
            for (int index1 = 1; index1 < length; ++index1)
            {
              for (; gi != null && !gi.GSubRunStart && !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
                ;
              if (!flag4 || gi == null || gi.GSubRunStart)
              {
                flag4 = false;
                break;
              }
              if ((int) gi.GlyphIndex != (int) components[index1])
              {
                flag4 = false;
                break;
              }
              if ((int) gi.LigatureGlyphIndex != (int) ligatureGlyphIndex || ligatureGlyphIndex != (ushort) 0 && (int) gi.LigatureComponentIndex != (int) ligatureComponentIndex || gi.BaseGlyph != gi1.BaseGlyph)
              {
                flag4 = false;
                break;
              }
              if ((gi.Flags & GlyphFlags.XR) != GlyphFlags.None)
              {
                if (!flag3)
                  flag1 = true;
                flag2 = (gi.Flags & GlyphFlags.XL) != GlyphFlags.None;
                flag3 |= flag2;
              }
              else if ((gi.Flags & GlyphFlags.XL) != GlyphFlags.None)
              {
                flag2 = true;
                flag3 = true;
              }
              glyphInfo1 = gi;
              gi = gi.NextGlyph;
            }
            if (flag4)
            {
              GlyphInfo nextGlyph1 = gi;
              int codePointIndex = gi1.CodePointIndex;
              if (glyphInfo1.CodePointIndex > codePointIndex)
              {
                while (gi != null && !gi.ClusterStart)
                {
                  glyphInfo1 = gi;
                  gi = gi.NextGlyph;
                }
              }
              GlyphInfo nextGlyph2 = gi;
              this._glyphCount -= length - 1;
              gi1.GlyphIndex = sequence.LigGlyph;
              gi1.Flags &= ~(GlyphFlags.XR | GlyphFlags.XL);
              if (flag1)
                gi1.Flags |= GlyphFlags.XR;
              if (flag2)
                gi1.Flags |= GlyphFlags.XL;
              FontSubSet.UpdateGlyphClass(this._classDefs, gi1);
              GlyphInfo baseGlyph     = gi1;
              gi = gi1.NextGlyph;
              int num2 = 1;
              while (num2 < length)
              {
                for (; !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
                {
                  if (gi.BaseGlyph == baseGlyph || gi.BaseGlyph == null)
                  {
                    gi.LigatureGlyphIndex = sequence.LigGlyph;
                    gi.LigatureComponentIndex = (byte) (num2 - 1);
                    gi.BaseGlyph = gi1;
                  }
                }
                baseGlyph = gi;
                GlyphInfo prevGlyph = gi.PrevGlyph;
                GlyphInfo nextGlyph3 = gi.NextGlyph;
                prevGlyph.NextGlyph = nextGlyph3;
                if (nextGlyph3 != null)
                  nextGlyph3.PrevGlyph = prevGlyph;
                gi = nextGlyph3;
                ++num2;
              }
              for (; gi != null && gi != nextGlyph2; gi = gi.NextGlyph)
              {
                if (gi.BaseGlyph == baseGlyph || gi.BaseGlyph == null)
                {
                  gi.LigatureGlyphIndex = sequence.LigGlyph;
                  gi.LigatureComponentIndex = (byte) (length - 1);
                  gi.BaseGlyph = gi1;
                }
              }
              if (glyphInfo1.CodePointIndex > codePointIndex)
              {
                int lastCodePointIndex = glyphInfo1.LastCodePointIndex;
                gi = this._clusterMap[codePointIndex];
                byte extraCodePointCount = (byte) (lastCodePointIndex - codePointIndex);
                for (int index2 = codePointIndex + 1; index2 <= lastCodePointIndex; ++index2)
                  this._clusterMap[index2] = gi;
                gi.ExtraCodePointCount = extraCodePointCount;
                gi = gi.NextGlyph;
                while (gi != nextGlyph2)
                {
                  gi.CodePointIndex = codePointIndex;
                  gi.ExtraCodePointCount = extraCodePointCount;
                  gi.Flags &= ~GlyphFlags.ClusterStart;
                  gi = gi.NextGlyph;
                }
              }
              return nextGlyph1;
            }
          }
        }
      }
    }
    return gi1.NextGlyph;
  }

  private GlyphInfo ApplyContextual(GlyphInfo gi, FontSubSet.GSubLookup lookup, int altParam)
  {
    GlyphInfo gi1 = gi;
    GlyphInfo glyphInfo = gi.NextGlyph;
    FontSubSet.RuleLookup[] ruleLookupArray = null;
    for (int index1 = 0; index1 < lookup.Substitutions.Count; ++index1)
    {
      FontSubSet.Substitution substitution = lookup.Substitutions[index1];
      if (substitution.SubstFormat == 1)
      {
        FontSubSet.ContextualSubstitution1 contextualSubstitution1 = (FontSubSet.ContextualSubstitution1) substitution;
        int num1 = contextualSubstitution1.Coverage.IndexOf(gi1.GlyphIndex);
        if (num1 >= 0)
        {
          FontSubSet.SubRuleSet ruleSet = contextualSubstitution1.RuleSets[num1];
          int index2 = 0;
          bool flag = false;
          while (index2 < ruleSet.Rules.Length)
          {
            gi = gi1.NextGlyph;
            FontSubSet.SubGlyphRule rule = ruleSet.Rules[index2];
            ushort[] inputs = rule.Inputs;
            flag = true;
            int index3 = 1;
            while (index3 < inputs.Length)
            {
              for (; gi != null && !gi.GSubRunStart && !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
                ;
              if (gi == null || gi.GSubRunStart)
              {
                flag = false;
                break;
              }
              if ((int) gi.GlyphIndex != (int) inputs[index3])
              {
                flag = false;
                break;
              }
              gi = gi.NextGlyph;
              ++index3;
            }
            if (flag)
            {
              glyphInfo = gi;
              ruleLookupArray = rule.Lookups;
              break;
            }
            ++index2;
          }
          if (flag)
            break;
        }
      }
      if (substitution.SubstFormat == 2)
      {
        ushort glyphIndex = gi1.GlyphIndex;
        FontSubSet.ContextualSubstitution2 contextualSubstitution2 = (FontSubSet.ContextualSubstitution2) substitution;
        if (contextualSubstitution2.Coverage.Contains(glyphIndex))
        {
          FontSubSet.ClassTable ctDef = contextualSubstitution2.CTDef;
          int index4 = ctDef.GetIndex(glyphIndex);
          int num1 = index4 < 0 ? 0 : ctDef.GetClass(index4);
          FontSubSet.SubGlyphRule[] rules = contextualSubstitution2.ClassSets[num1].Rules;
          int index5 = 0;
          bool flag = false;
          while (index5 < rules.Length)
          {
            gi = gi1.NextGlyph;
            FontSubSet.SubGlyphRule subGlyphRule = rules[index5];
            ushort[] inputs = subGlyphRule.Inputs;
            flag = true;
            int index6 = 1;
            while (index6 < inputs.Length)
            {
              for (; gi != null && !gi.GSubRunStart && !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
                ;
              if (gi == null || gi.GSubRunStart)
              {
                flag = false;
                break;
              }
              index4 = ctDef.GetIndex(gi.GlyphIndex);
              int num2 = index4 < 0 ? 0 : ctDef.GetClass(index4);
              if (num2 != (int) inputs[index6])
              {
                flag = false;
                break;
              }
              gi = gi.NextGlyph;
              ++index6;
            }
            if (flag)
            {
              glyphInfo = gi;
              ruleLookupArray = subGlyphRule.Lookups;
              break;
            }
            ++index5;
          }
          if (flag)
            break;
        }
      }
      if (substitution.SubstFormat == 3)
      {
        FontSubSet.ContextualSubstitution3 contextualSubstitution3 = (FontSubSet.ContextualSubstitution3) substitution;
        FontSubSet.CoverageTable[] coverages = contextualSubstitution3.Coverages;
        if (coverages.Length != 0 && coverages[0].Contains(gi1.GlyphIndex))
        {
          gi = gi1.NextGlyph;
          bool flag = true;
          int index7 = 1;
          while (index7 < coverages.Length)
          {
            for (; gi != null && !gi.GSubRunStart && !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
              ;
            if (gi == null || gi.GSubRunStart)
            {
              flag = false;
              break;
            }
            if (!coverages[index7].Contains(gi.GlyphIndex))
            {
              flag = false;
              break;
            }
            gi = gi.NextGlyph;
            ++index7;
          }
          if (flag)
          {
            glyphInfo = gi;
            ruleLookupArray = contextualSubstitution3.Lookups;
            break;
          }
        }
      }
    }
    if (ruleLookupArray != null)
    {
      for (int index8 = 0; index8 < ruleLookupArray.Length; ++index8)
      {
        FontSubSet.RuleLookup ruleLookup = ruleLookupArray[index8];
        gi = gi1;
        for (int index9 = 0; index9 < ruleLookup.SequenceIndex; ++index9)
        {
          for (gi = gi.NextGlyph; !this.CheckLookupFlags(gi, lookup); gi = gi.NextGlyph)
            ;
        }
        this.ApplyGSubLookup(gi, this._gsubLookups[(int) ruleLookup.LookupIndex], altParam);
      }
    }
    return glyphInfo;
  }
}
}
#endif
