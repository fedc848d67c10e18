using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
namespace GrapeCity.Documents.Text
{
  // https://docs.microsoft.com/en-us/typography/opentype/spec/gpos
  internal class GposTable : IFontTable
  {
    /// <summary>
    /// All three lists are built in the constructor from the raw table bytes.
    /// </summary>
    private readonly TU.ScriptTable[] _scriptList;
    private readonly TU.FeatureTable[] _featureList;
    private readonly TU.LookupTable[] _lookupList;

    #region ** ctor

    /// <summary>
    /// Bytes 0 to 3 of the GPOS header hold the version and are not read. The 16-bit offsets at 4,
    /// 6 and 8 count from the start of the table (p) and locate the ScriptList, FeatureList and
    /// LookupList.
    /// </summary>
    internal unsafe GposTable(byte* p)
    {
      _scriptList = TU.ReadScriptList(p + BE.ReadUSHORT_Int(p + 4));
      _featureList = TU.ReadFeatureList(p + BE.ReadUSHORT_Int(p + 6));
      _lookupList = ReadLookupList(p + BE.ReadUSHORT_Int(p + 8));
    }

    #endregion ** ctor

    #region ** properties

    public TU.ScriptTable[] ScriptList
    {
      get { return _scriptList; }
    }

    public TU.FeatureTable[] FeatureList
    {
      get { return _featureList; }
    }

    public TU.LookupTable[] LookupList
    {
      get { return _lookupList; }
    }

    #endregion ** properties

    #region ** implementation

    /// <summary>
    /// The LookupList is a 16-bit count followed by that many 16-bit offsets. The result has
    /// exactly count entries, in file order.
    /// </summary>
    internal static unsafe TU.LookupTable[] ReadLookupList(byte* p)
    {
      var count = BE.ReadUSHORT_Int(p);
      var lookupList = new TU.LookupTable[count];
      // 取得偏移量的首地址
      var ro = p;
      // 往后移2个字节（在读取lookuptable数量的时候已经移动过2个字节了，包括在下面的 循环里面）
      p += 2;
      for (var i = 0; i < count; i++)
      {
        // 向前移动偏移量，取得具体的lookuptable记录对应的初始位置
        var lo = ro + BE.ReadUSHORT_Int(p);
        TU.LookupTable lookup = null;
        // The first 16-bit field of a lookup table is its lookup type.
        switch (BE.ReadUSHORT_Int(lo))
        {
          case 1:
            lookup = new LookupTableType1(lo);
            break;
          case 2:
            lookup = new LookupTableType2(lo);
            break;
          case 3:
            lookup = new LookupTableType3(lo);
            break;
          case 4:
            lookup = new LookupTableType4(lo);
            break;
          case 5:
            lookup = new LookupTableType5(lo);
            break;
          case 6:
            lookup = new LookupTableType6(lo);
            break;
          case 7:
            lookup = new LookupTableType7(lo);
            break;
          case 8:
            lookup = new LookupTableType8(lo);
            break;
          case 9:
            lookup = CreateExtensionLookup(lo);
            break;
        }
        // A lookup type outside 1 to 9 leaves a null entry instead of dropping the slot. Each
        // remaining lookup therefore keeps the index that PosLookup.LookupListIndex refers to, and
        // readers of the list must skip nulls.
        lookupList[i] = lookup;
        p += 2;
      }
      return lookupList;
    }

    /// <summary>
    /// An extension lookup (type 9) only wraps subtables of another lookup type. Here it is
    /// replaced by a lookup of the wrapped type, built from the already resolved subtable pointers.
    /// The lookup flags and mark filtering set are carried over, so callers see types 1 to 8
    /// whether or not the font used extensions.
    /// </summary>
    private static unsafe TU.LookupTable CreateExtensionLookup(byte* p)
    {
      var ext = new LookupTableType9(p);
      var lookupType = ext.ExtensionLookupType;
      TU.LookupTable lookup = null;
      switch (lookupType)
      {
        case 1:
          lookup = new LookupTableType1(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 2:
          lookup = new LookupTableType2(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 3:
          lookup = new LookupTableType3(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 4:
          lookup = new LookupTableType4(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 5:
          lookup = new LookupTableType5(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 6:
          lookup = new LookupTableType6(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 7:
          lookup = new LookupTableType7(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
        case 8:
          lookup = new LookupTableType8(ext.SubtablePointers, ext.Flags, ext.MarkFilteringSet);
          break;
      }
      // If the wrapped type is outside 1 to 8, including -1 when there were no subtables, the
      // type-9 reader itself is returned.
      return lookup ?? ext;
    }

    #endregion ** implementation

    #region ** value formats

    /// <summary>
    /// Reads one ValueRecord. A field is present only when its bit is set in valueFormat, and p is
    /// advanced past exactly those fields so records can be read back to back. Returns null when
    /// valueFormat is 0, so any ValueRecord taken from a subtable may be null. Each set bit among
    /// the low eight costs 2 bytes. For example, valueFormat 0x0005 reads xPlacement and xAdvance
    /// and moves p by 4. valueFormat 0x0014 reads xAdvance, skips one device offset, and also moves
    /// p by 4.
    /// </summary>
    private static unsafe ValueRecord ReadValueRecord(ref byte* p, byte* bs, int valueFormat)
    {
      if (valueFormat == 0)
        return null;

      short xPlacement = 0;
      short yPlacement = 0;
      short xAdvance = 0;
      short yAdvance = 0;

      // Fields are stored in ascending bit order, so these checks must stay in this order. Absent
      // fields stay 0.
      if ((valueFormat & 1) != 0)
      {
        xPlacement = BE.ReadSHORT(p);
        p += 2;
      }
      if ((valueFormat & 2) != 0)
      {
        yPlacement = BE.ReadSHORT(p);
        p += 2;
      }
      if ((valueFormat & 4) != 0)
      {
        xAdvance = BE.ReadSHORT(p);
        p += 2;
      }
      if ((valueFormat & 8) != 0)
      {
        yAdvance = BE.ReadSHORT(p);
        p += 2;
      }

      // 下面的4个值都是应用时可以忽略的，这里仅仅是读取和跳过
      if ((valueFormat & 16) != 0)
        p += 2;
      if ((valueFormat & 32) != 0)
        p += 2;
      if ((valueFormat & 64) != 0)
        p += 2;
      if ((valueFormat & 128) != 0)
        p += 2;
      // The constructor takes xPlacement, xAdvance, yPlacement, yAdvance, which is not the order
      // the fields were read.
      return new ValueRecord(xPlacement, xAdvance, yPlacement, yAdvance);
    }

    #endregion ** value formats

    #region ** anchors

    private static unsafe AnchorTable ReadAnchorTable(byte* p)
    {
      // format 用于不同的锚点布局，使用不同的格式读取后面的2个点位值
      // format=1 没有ap
      // format=2 具有ap 锚点
      // format=3 具有device表
      // 为了统一，我们这里的 format3的device忽略，直接采用1的做法。

      // USHORT	format	Format identifier, = 2
      // SHORT	xCoordinate	Horizontal value, in design units
      // SHORT	yCoordinate	Vertical value, in design units
      // USHORT	anchorPoint	Index to glyph contour point
      int format = BE.ReadUSHORT_Int(p);
      var x = BE.ReadSHORT(p + 2);
      var y = BE.ReadSHORT(p + 4);
      // -1 means no contour point. Only format 2 produces an AnchorTableAP; every other anchor
      // reports AnchorPoint as -1.
      var ap = -1;
      if (format == 2)
      {
        ap = BE.ReadUSHORT_Int(p + 6);
      }
      AnchorTable anchor;
      if (ap >= 0)
      {
        anchor = new AnchorTableAP(x, y, ap);
      }
      else
      {
        anchor = new AnchorTable(x, y);
      }
      return anchor;
    }

    #endregion ** anchors

    #region ** embedded classes

    public class LookupTableType1 : TU.LookupTable
    {
      private SingleAdjustmentPositioning[] _subtables;

      internal unsafe LookupTableType1(byte* p)
        : base(p, 1) { }

      /// <summary>
      /// This constructor serves lookups unwrapped from an extension. The pointers are already
      /// absolute, so no offset base is added.
      /// </summary>
      internal unsafe LookupTableType1(nint[] pointers, int flags, ushort markFilteringSet)
        : base(1, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new SingleAdjustmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      /// <summary>
      /// Subtable offsets are 16-bit values relative to offsetBase, read consecutively starting at
      /// p.
      /// </summary>
      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new SingleAdjustmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      /// <summary>
      /// An unrecognised format becomes the base class holding only its format number. Subtables
      /// therefore has no null entries, and callers branch on PosFormat. The other lookup types
      /// follow the same rule.
      /// </summary>
      private static unsafe SingleAdjustmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new SingleAdjustmentPositioningFormat1(p);

        if (format == 2)
          return new SingleAdjustmentPositioningFormat2(p);

        return new SingleAdjustmentPositioning(format);
      }

      public SingleAdjustmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType2 : TU.LookupTable
    {
      private PairAdjustmentPositioning[] _subtables;

      internal unsafe LookupTableType2(byte* p)
        : base(p, 2) { }

      internal unsafe LookupTableType2(nint[] pointers, int flags, ushort markFilteringSet)
        : base(2, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new PairAdjustmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new PairAdjustmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe PairAdjustmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new PairAdjustmentPositioningFormat1(p);

        if (format == 2)
          return new PairAdjustmentPositioningFormat2(p);

        return new PairAdjustmentPositioning(format);
      }

      public PairAdjustmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType3 : TU.LookupTable
    {
      private CursiveAttachmentPositioning[] _subtables;

      internal unsafe LookupTableType3(byte* p)
        : base(p, 3) { }

      internal unsafe LookupTableType3(nint[] pointers, int flags, ushort markFilteringSet)
        : base(3, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new CursiveAttachmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new CursiveAttachmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe CursiveAttachmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new CursiveAttachmentPositioningFormat1(p);

        return new CursiveAttachmentPositioning(format);
      }

      public CursiveAttachmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType4 : TU.LookupTable
    {
      private MarkToBaseAttachmentPositioning[] _subtables;

      internal unsafe LookupTableType4(byte* p)
        : base(p, 4) { }

      internal unsafe LookupTableType4(nint[] pointers, int flags, ushort markFilteringSet)
        : base(4, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new MarkToBaseAttachmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new MarkToBaseAttachmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe MarkToBaseAttachmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new MarkToBaseAttachmentPositioningFormat1(p);

        return new MarkToBaseAttachmentPositioning(format);
      }

      public MarkToBaseAttachmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType5 : TU.LookupTable
    {
      private MarkToLigatureAttachmentPositioning[] _subtables;

      internal unsafe LookupTableType5(byte* p)
        : base(p, 5) { }

      internal unsafe LookupTableType5(nint[] pointers, int flags, ushort markFilteringSet)
        : base(5, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new MarkToLigatureAttachmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new MarkToLigatureAttachmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe MarkToLigatureAttachmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new MarkToLigatureAttachmentPositioningFormat1(p);

        return new MarkToLigatureAttachmentPositioning(format);
      }

      public MarkToLigatureAttachmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType6 : TU.LookupTable
    {
      private MarkToMarkAttachmentPositioning[] _subtables;

      internal unsafe LookupTableType6(byte* p)
        : base(p, 6) { }

      internal unsafe LookupTableType6(nint[] pointers, int flags, ushort markFilteringSet)
        : base(6, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new MarkToMarkAttachmentPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new MarkToMarkAttachmentPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe MarkToMarkAttachmentPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new MarkToMarkAttachmentPositioningFormat1(p);

        return new MarkToMarkAttachmentPositioning(format);
      }

      public MarkToMarkAttachmentPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType7 : TU.LookupTable
    {
      private ContextualPositioning[] _subtables;

      internal unsafe LookupTableType7(byte* p)
        : base(p, 7) { }

      internal unsafe LookupTableType7(nint[] pointers, int flags, ushort markFilteringSet)
        : base(7, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new ContextualPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new ContextualPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe ContextualPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new ContextualPositioningFormat1(p);

        if (format == 2)
          return new ContextualPositioningFormat2(p);

        if (format == 3)
          return new ContextualPositioningFormat3(p);

        return new ContextualPositioning(format);
      }

      public ContextualPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    public class LookupTableType8 : TU.LookupTable
    {
      private ChainingContextualPositioning[] _subtables;

      internal unsafe LookupTableType8(byte* p)
        : base(p, 8) { }

      internal unsafe LookupTableType8(nint[] pointers, int flags, ushort markFilteringSet)
        : base(8, flags, markFilteringSet)
      {
        var count = pointers.Length;
        _subtables = new ChainingContextualPositioning[count];
        for (int i = 0; i < count; i++)
        {
          _subtables[i] = ReadSubtable((byte*)pointers[i]);
        }
      }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtables = new ChainingContextualPositioning[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          _subtables[i] = ReadSubtable(offsetBase + BE.ReadUSHORT_Int(p));
          p += 2;
        }
      }

      private static unsafe ChainingContextualPositioning ReadSubtable(byte* p)
      {
        int format = BE.ReadUSHORT_Int(p);
        if (format == 1)
          return new ChainingContextualPositioningFormat1(p);

        if (format == 2)
          return new ChainingContextualPositioningFormat2(p);

        if (format == 3)
          return new ChainingContextualPositioningFormat3(p);

        return new ChainingContextualPositioning(format);
      }

      public ChainingContextualPositioning[] Subtables
      {
        get { return _subtables; }
      }
    }

    /// <summary>
    /// LookupTableType9 is not visible outside GposTable. It reaches LookupList only when
    /// CreateExtensionLookup cannot unwrap it.
    /// </summary>
    private class LookupTableType9 : TU.LookupTable
    {
      private int _extensionLookupType = -1;
      private nint[] _subtablePointers;

      internal unsafe LookupTableType9(byte* p)
        : base(p, 9) { }

      protected override unsafe void ReadSubtables(byte* offsetBase, byte* p, int subtableCount)
      {
        _subtablePointers = new nint[subtableCount];
        for (int i = 0; i < subtableCount; i++)
        {
          // USHORT	subtableOffset	Offset to ExtensionPosFormat1 subtable, from beginning of the Lookup table.

          // ExtensionPosFormat1 subtable: Extension positioning
          // USHORT ------ posFormat	Format identifier: format = 1
          // USHORT ------ extensionLookupType	Lookup type of subtable referenced by ExtensionOffset (that is, the extension subtable).
          // Offset32 ---- extensionOffset	Offset to the extension subtable of type extensionLookupType, from beginning of the ExtensionPos subtable.
          var p2 = (byte*)((nint)offsetBase + BE.ReadUSHORT_Int(p));
          var format = BE.ReadUSHORT_Int(p2);
          // Every extension subtable must be format 1. Any other format is passed to
          // Err.IncorrectPosFormat.
          if (format != 1)
            Err.IncorrectPosFormat(format);
          var posType = BE.ReadUSHORT_Int(p2 + 2);
          // The first subtable fixes the wrapped lookup type, and every later subtable must match
          // it, because the lookup is rebuilt as one concrete type. With zero subtables the type
          // stays -1, and CreateExtensionLookup returns this object unchanged.
          if (_extensionLookupType < 0)
          {
            _extensionLookupType = posType;
          }
          else if (_extensionLookupType != posType)
          {
            Err.IncorrectLookupType(posType);
          }
          // The 32-bit extension offset counts from the ExtensionPosFormat1 subtable (p2), not
          // from the lookup table. The stored values are therefore absolute addresses of the
          // wrapped subtables. They point into the same buffer as p, which must stay at that
          // address for as long as the pointers are used.
          _subtablePointers[i] = (nint)(p2 + BE.ReadLONG(p2 + 4));
          p += 2;
        }
      }

      internal int ExtensionLookupType
      {
        get { return _extensionLookupType; }
      }

      internal nint[] SubtablePointers
      {
        get { return _subtablePointers; }
      }
    }

    public class SingleAdjustmentPositioning
    {
      private readonly int _posFormat;

      internal SingleAdjustmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class SingleAdjustmentPositioningFormat1 : SingleAdjustmentPositioning
    {
      private readonly TU.CoverageTable _coverage; // Offset to Coverage table, from beginning of positioning subtable
      private readonly ValueRecord _valueRecord; // Defines positioning value(s) - applied to all glyphs in the Coverage table

      internal unsafe SingleAdjustmentPositioningFormat1(byte* p)
        : base(1)
      {
        // USHORT	posFormat	Format identifier: format = 1
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        // The format 1 header is 6 bytes: format, coverage offset, valueFormat. The single record
        // applies to every covered glyph and is null when valueFormat is 0.
        var valueFormat = BE.ReadUSHORT_Int(p + 4);
        var bs = p;
        p += 6;
        _valueRecord = ReadValueRecord(ref p, bs, valueFormat);
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public ValueRecord ValueRecord
      {
        get { return _valueRecord; }
      }
    }

    public class SingleAdjustmentPositioningFormat2 : SingleAdjustmentPositioning
    {
      private readonly TU.CoverageTable _coverage; // Offset to Coverage table, from beginning of positioning subtable
      private readonly ValueRecord[] _valueRecords; // Array of ValueRecords -- positioning values applied to glyphs

      internal unsafe SingleAdjustmentPositioningFormat2(byte* p)
        : base(2)
      {
        // USHORT	posFormat	Format identifier: format = 2
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var valueFormat = BE.ReadUSHORT_Int(p + 4);
        var valueCount = BE.ReadUSHORT_Int(p + 6);
        if (valueCount != _coverage.GlyphCount) // 值的数量必须和覆盖的字形数量一致
          Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount, valueCount);
        var bs = p;
        // The header is 8 bytes. The records that follow are indexed by coverage index. For
        // example, 3 covered glyphs with valueFormat 4 take 6 bytes.
        p += 8;
        _valueRecords = new ValueRecord[valueCount];
        for (int i = 0; i < valueCount; i++)
        {
          _valueRecords[i] = ReadValueRecord(ref p, bs, valueFormat);
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public ValueRecord[] ValueRecords
      {
        get { return _valueRecords; }
      }
    }

    public class PairAdjustmentPositioning
    {
      private readonly int _posFormat;

      internal PairAdjustmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class PairAdjustmentPositioningFormat1 : PairAdjustmentPositioning
    {
      private readonly TU.CoverageTable _coverage; // Offset to Coverage table, from beginning of PairPos subtable.
      private readonly GlyphValuePair[][] _pairSets; // Array of PairSet tables

      // The array of PairSet tables is ordered by Coverage Index

      // PairSet table: Pair positioning data for glyphs
      // Type	Name	Description
      // USHORT	valueFormat1	Defines the types of data in valueRecord1 - for the first glyph in the pair (may be zero).
      // USHORT	valueFormat2	Defines the types of data in valueRecord2 - for the second glyph in the pair (may be zero).
      // USHORT	pairValueCount	Number of PairValueRecords
      // struct	pairValueRecords[pairValueCount]	Array of PairValueRecords, ordered by glyph ID of the second glyph.

      // PairValueRecord
      // Type	Name	Description
      // -------  uint16 	secondGlyph	Glyph ID of second glyph in the pair (first glyph is listed in the Coverage table).
      // -------  uint16***	valueFormat1	Defines the positioning value for the first glyph
      // -------  uint16***	valueFormat2	Defines the positioning value for the second glyph

      internal unsafe PairAdjustmentPositioningFormat1(byte* p)
        : base(1)
      {
        // posFormat 1 Format identifier: format = 1
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var valueFormat1 = BE.ReadUSHORT_Int(p + 4);
        var valueFormat2 = BE.ReadUSHORT_Int(p + 6);
        var pairSetCount = BE.ReadUSHORT_Int(p + 8);
        if (pairSetCount != _coverage.GlyphCount) // 成对值的数量，应该和覆盖表中的字形数量一致。
          Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount, pairSetCount);
        var bs = p;
        p += 10;
        _pairSets = new GlyphValuePair[pairSetCount][];
        for (int i = 0; i < pairSetCount; i++)
        {
          // PairSet offsets count from the start of the PairPos subtable (bs), not from the offset
          // array.
          _pairSets[i] = ReadPairSet(bs + BE.ReadUSHORT_Int(p), bs, valueFormat1, valueFormat2);
          p += 2;
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public GlyphValuePair[][] PairSets
      {
        get { return _pairSets; }
      }

      /// <summary>
      /// Each PairValueRecord is a 2-byte second glyph followed by the two value records. With
      /// valueFormat1 = 4 and valueFormat2 = 0, each record is 4 bytes. The set is indexed by
      /// coverage index of the first glyph.
      /// </summary>
      private static unsafe GlyphValuePair[] ReadPairSet(byte* p, byte* bs, int valueFormat1, int valueFormat2)
      {
        var pairValueCount = BE.ReadUSHORT_Int(p);
        var pairValues = new GlyphValuePair[pairValueCount];
        p += 2;
        for (int i = 0; i < pairValueCount; i++)
        {
          var secondGlyph = BE.ReadUSHORT(p);
          p += 2;
          var value1 = ReadValueRecord(ref p, bs, valueFormat1);
          var value2 = ReadValueRecord(ref p, bs, valueFormat2);
          pairValues[i] = new GlyphValuePair(value1, value2, secondGlyph);
        }
        return pairValues;
      }
    }

    public class PairAdjustmentPositioningFormat2 : PairAdjustmentPositioning
    {
      private readonly TU.CoverageTable _coverage; // Offset to Coverage table, from beginning of PairPos subtable.
      private readonly TU.ClassDefTable _classDef1; // Offset to ClassDef table, from beginning of PairPos subtable (for first glyphs of pair).
      private readonly TU.ClassDefTable _classDef2; // Offset to ClassDef table, from beginning of PairPos subtable (for second glyphs of pair).
      private readonly int _class1Count; // Number of classes in classDef1 table - includes Class 0.
      private readonly int _class2Count; // Number of classes in classDef2 table - includes Class 0.
      private readonly ValuePair[][] _classRecords;
      // Array of Class1 records

      // Each Class1 record contains Class2 records

      // Class1 Record
      // Type	Name	Description
      // struct	class2Records[class2Count]	Array of Class2 records, ordered by classes in classDef2.

      // Class2 Record
      // Type	Name	Description
      // struct	value1 * *	Positioning for first glyph - empty if valueFormat1 = 0.
      // struct	value2 * *	Positioning for second glyph - empty if valueFormat2 = 0.
      internal unsafe PairAdjustmentPositioningFormat2(byte* p)
        : base(2)
      {
        // posFormat 2	Format identifier: format = 2
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var valueFormat1 = BE.ReadUSHORT_Int(p + 4);
        var valueFormat2 = BE.ReadUSHORT_Int(p + 6);
        var bs = p;
        _classDef1 = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 8), false);
        _classDef2 = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 10), false);
        _class1Count = BE.ReadUSHORT_Int(p + 12);
        _class2Count = BE.ReadUSHORT_Int(p + 14);
        // The records form a matrix indexed as _classRecords[class1][class2], stored row by row in
        // the file. Each record is the size of valueFormat1 plus the size of valueFormat2. For
        // example, with 2 first classes, 3 second classes, valueFormat1 = 4 and valueFormat2 = 0,
        // six 2-byte records follow the 16-byte header.
        _classRecords = new ValuePair[_class1Count][];
        p += 16;
        for (int i = 0; i < _class1Count; i++)
        {
          var ck2s = new ValuePair[_class2Count];
          _classRecords[i] = ck2s;
          for (int k = 0; k < _class2Count; k++)
          {
            // value1 and value2 are read back to back through the same p. Either one is null when
            // its format is 0.
            var value1 = ReadValueRecord(ref p, bs, valueFormat1);
            var value2 = ReadValueRecord(ref p, bs, valueFormat2);
            ck2s[k] = new ValuePair(value1, value2);
          }
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public TU.ClassDefTable ClassDef1
      {
        get { return _classDef1; }
      }

      public TU.ClassDefTable ClassDef2
      {
        get { return _classDef2; }
      }

      public int Class1Count
      {
        get { return _class1Count; }
      }

      public int Class2Count
      {
        get { return _class2Count; }
      }

      public ValuePair[][] ClassRecords
      {
        get { return _classRecords; }
      }
    }

    /// <summary>
    /// Either value is null when the corresponding value format in the subtable is 0.
    /// </summary>
    public class ValuePair
    {
      private readonly ValueRecord _value1;
      private readonly ValueRecord _value2;

      internal ValuePair(ValueRecord value1, ValueRecord value2)
      {
        _value1 = value1;
        _value2 = value2;
      }

      public ValueRecord Value1
      {
        get { return _value1; }
      }

      public ValueRecord Value2
      {
        get { return _value2; }
      }
    }

    /// <summary>
    /// A pair-set entry; the first glyph of the pair is the coverage glyph whose set holds it.
    /// </summary>
    public class GlyphValuePair : ValuePair
    {
      private readonly ushort _secondGlyph;

      internal GlyphValuePair(ValueRecord value1, ValueRecord value2, ushort secondGlyph)
        : base(value1, value2)
      {
        _secondGlyph = secondGlyph;
      }

      public ushort SecondGlyph
      {
        get { return _secondGlyph; }
      }
    }

    public class CursiveAttachmentPositioning
    {
      private readonly int _posFormat;

      internal CursiveAttachmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class CursiveAttachmentPositioningFormat1 : CursiveAttachmentPositioning
    {
      private readonly TU.CoverageTable _coverage; // Offset to Coverage table, form beginning of CursivePos subtable.
      private readonly AnchorTable[] _entryAnchors; // Array of EntryAnchor tables listing anchor points for each glyph in the Coverage table
      private readonly AnchorTable[] _exitAnchors; // Array of ExitAnchor tables listing anchor points for each glyph in the Coverage table

      internal unsafe CursiveAttachmentPositioningFormat1(byte* p)
        : base(1)
      {
        // CursivePos Format1: Cursive attachment positioning

        // posFormat 1 Format identifier: format = 1
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var entryExitCount = BE.ReadUSHORT_Int(p + 4);
        if (entryExitCount != _coverage.GlyphCount) // 这两种类型锚点的数量都应该要不覆盖表中的字形数量一致。
          Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount, entryExitCount);
        _entryAnchors = new AnchorTable[entryExitCount];
        _exitAnchors = new AnchorTable[entryExitCount];
        var bs = p;
        p += 6;
        // Each EntryExitRecord is 4 bytes: an entry anchor offset, then an exit anchor offset,
        // both counted from the CursivePos subtable start. An offset of 0 leaves a null anchor.
        // Both arrays are indexed by coverage index.
        for (int i = 0; i < entryExitCount; i++)
        {
          var offsetEntry = BE.ReadUSHORT_Int(p);
          if (offsetEntry != 0)
            _entryAnchors[i] = ReadAnchorTable(bs + offsetEntry);
          var offsetExit = BE.ReadUSHORT_Int(p + 2);
          if (offsetExit != 0)
            _exitAnchors[i] = ReadAnchorTable(bs + offsetExit);
          p += 4;
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public AnchorTable[] EntryAnchors
      {
        get { return _entryAnchors; }
      }

      public AnchorTable[] ExitAnchors
      {
        get { return _exitAnchors; }
      }
    }

    public class MarkToBaseAttachmentPositioning
    {
      private readonly int _posFormat;

      internal MarkToBaseAttachmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class MarkToBaseAttachmentPositioningFormat1 : MarkToBaseAttachmentPositioning
    {
      private readonly TU.CoverageTable _markCoverage; // Offset to markCoverage table, from beginning of MarkBasePos subtable.
      private readonly TU.CoverageTable _baseCoverage; // Offset to baseCoverage table, from beginning of MarkBasePos subtable.
      private readonly int _classCount; // Number of classes defined for marks
      private readonly MarkArray _markArray; // Offset to MarkArray table, from beginning of MarkBasePos subtable.
      private readonly AnchorTable[][] _baseAnchors; // Offset to BaseArray table, from beginning of MarkBasePos subtable.
      // MarkArray table listing marks and anchor points

      // The array of MarkRecords is ordered by Coverage Index

      // MarkArray table
      // Type	Name	Description
      // USHORT	markCount	Number of MarkRecords
      // MarkRecord-------	markRecords[markCount]	Array of MarkRecords, in Coverage order

      // MarkRecord
      // Name	Description-------
      // USHORT	class	Class defined for this mark-------
      // Offset16	markAnchor-------	Offset to Anchor table, from beginning of MarkArray table
      // Base Array Table: Base Arrays
      // Array of BaseRecords, in order of baseCoverage Index.

      // The baseCoverage index of each glyph ID is its position in the Coverage table

      // BaseArray table
      // Type	Name	Description
      // USHORT	baseCount	Number of BaseRecords
      // struct	baseRecords[baseCount]	Array of BaseRecords, in order of baseCoverageIndex

      // BaseRecord
      // Name	Description
      // Offset16	markAnchorOffset[classCount]	Array of offsets (one per class) to Anchor tables. Offsets are from beginning of BaseArray table, ordered by class (offsets may be NULL).

      internal unsafe MarkToBaseAttachmentPositioningFormat1(byte* p)
        : base(1) // markBasePosFormat1: Mark-to-base attachment positioning format1
      {
        _markCoverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        _baseCoverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 4));
        _classCount = BE.ReadUSHORT_Int(p + 6);
        _markArray = new MarkArray(p + BE.ReadUSHORT_Int(p + 8));
        if (_markArray.Classes.Length != _markCoverage.GlyphCount) // markArray 中的类数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_markCoverage.GlyphCount, _markArray.Classes.Length);
        // This moves p itself to the BaseArray. Every read relative to the MarkBasePos subtable
        // start (both coverages, the class count, the mark array) must come before this line. bs
        // is taken after the move, so base anchor offsets resolve from the BaseArray start.
        p += BE.ReadUSHORT_Int(p + 10);// baseArray在前10节用偏移量定位
        var baseCount = BE.ReadUSHORT_Int(p);// baseArray中的基本记录的数量
        if (baseCount != _baseCoverage.GlyphCount) // 基本记录的数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_baseCoverage.GlyphCount, baseCount);
        _baseAnchors = new AnchorTable[baseCount][];
        var bs = p;
        p += 2;
        for (int i = 0; i < baseCount; i++)
        {
          // BaseAnchors is indexed as [baseCoverageIndex][markClass]. An anchor is null where its
          // offset is 0.
          var ancs = new AnchorTable[_classCount];
          _baseAnchors[i] = ancs;
          for (int k = 0; k < _classCount; k++)
          {
            var offset = BE.ReadUSHORT_Int(p);
            if (offset != 0)
              ancs[k] = ReadAnchorTable(bs + offset);
            p += 2;
          }
        }
      }

      public TU.CoverageTable MarkCoverage
      {
        get { return _markCoverage; }
      }

      public TU.CoverageTable BaseCoverage
      {
        get { return _baseCoverage; }
      }

      public int ClassCount
      {
        get { return _classCount; }
      }

      public MarkArray MarkArray
      {
        get { return _markArray; }
      }

      public AnchorTable[][] BaseAnchors
      {
        get { return _baseAnchors; }
      }
    }

    public class MarkToLigatureAttachmentPositioning
    {
      private readonly int _posFormat;

      internal MarkToLigatureAttachmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class MarkToLigatureAttachmentPositioningFormat1 : MarkToLigatureAttachmentPositioning
    {
      private readonly TU.CoverageTable _markCoverage; // Offset to markCoverage table, from beginning of MarkLigPos subtable.
      private readonly TU.CoverageTable _ligatureCoverage; // Offset to ligatureCoverage table, from beginning of MarkLigPos subtable.
      private readonly int _classCount; // Number of defined mark classes.
      private readonly MarkArray _markArray; // Offset to MarkArray table, from beginning of MarkLigPos subtable.
      private readonly LigatureAttach[] _ligatureAttaches; // Offset to LigatureArray table, from beginning of MarkLigPos subtable.
      // Mark array table ---------------------------
      // The array of MarkRecords is ordered by Coverage Index

      // MarkArray table
      // Type	Name	Description
      // uint16 	markCount	Number of MarkRecords
      // MarkRecord	marRecords[markCount]	Array of MarkRecords, in Coverage order

      // MarkRecord
      // Name	Description
      // uint16 	class	class defined for this mark
      //  Offset	markAnchor	Offset to Anchor table, from beginning of MarkArray table

      // ligature array table ---------------------------

      // The ligatureCoverage index of this LigatureArray is its position in the Coverage table.

      // LigatureArray table
      // Type	Name	Description
      // uint16	ligatureCount	Number of LigatureAttach table offsets.
      // Offset	LigatureAttach[ligatureCount]	Array of offsets to LigatureAttach tables. Offsets are from beginning of LigatureArray table, and can be NULL, ordered by ligatureCoverage index.

      // Each table of LigatureAttach table offsets is in increasing numerical order, and represents the possible ligature formations for the corresponding Ligature Coverage key

      // LigatureAttach table
      // Type	Name	Description
      // uint16	componentCount	Number of ComponentRecords in this ligature.
      // struct	componentRecord[componentCount]	Array of Component records, ordered in writing direction.

      // ComponentRecord
      // Name	Description
      // Offset16	ligatureAnchorOffsets[classCount]	Array of offsets (one per class) to Anchor tables, from beginning of LigatureAttach table (offsets may be NULL).
      internal unsafe MarkToLigatureAttachmentPositioningFormat1(byte* p)
        : base(1) // markLigPosFormat1: Mark-to-ligature attachment positioning format1
      {
        _markCoverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        _ligatureCoverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 4));
        _classCount = BE.ReadUSHORT_Int(p + 6);
        _markArray = new MarkArray(p + BE.ReadUSHORT_Int(p + 8));
        if (_markArray.Classes.Length != _markCoverage.GlyphCount) // markArray 中的类数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_markCoverage.GlyphCount, _markArray.Classes.Length);
        // p itself moves to the LigatureArray here. Reads relative to the MarkLigPos subtable
        // start must come before it. bs is taken afterwards, so LigatureAttach offsets resolve
        // from the LigatureArray start.
        p += BE.ReadUSHORT_Int(p + 10);// ligatureArray在后面的区域使用偏移量定位
        var ligatureCount = BE.ReadUSHORT_Int(p);// ligatureArray中的连字数量
        if (ligatureCount != _ligatureCoverage.GlyphCount) // ligatureArray 连字数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_ligatureCoverage.GlyphCount, ligatureCount);
        _ligatureAttaches = new LigatureAttach[ligatureCount];
        var bs = p;
        p += 2;
        for (int i = 0; i < ligatureCount; i++)
        {
          // LigatureAttach offsets count from the LigatureArray start (bs). The array is indexed
          // by ligature coverage index.
          _ligatureAttaches[i] = new LigatureAttach(bs + BE.ReadUSHORT_Int(p), _classCount);
          p += 2;
        }
      }

      public TU.CoverageTable MarkCoverage
      {
        get { return _markCoverage; }
      }

      public TU.CoverageTable LigatureCoverage
      {
        get { return _ligatureCoverage; }
      }

      public int ClassCount
      {
        get { return _classCount; }
      }

      public MarkArray MarkArray
      {
        get { return _markArray; }
      }

      public LigatureAttach[] LigatureAttaches
      {
        get { return _ligatureAttaches; }
      }
    }

    public class LigatureAttach
    {
      private readonly AnchorTable[][] _componentAnchors;
      private readonly int _componentCount;

      internal unsafe LigatureAttach(byte* p, int classCount)
      {
        // ComponentAnchors is indexed as [component][markClass]. Anchor offsets count from the
        // LigatureAttach table start, and an offset of 0 leaves a null anchor.
        _componentCount = BE.ReadUSHORT_Int(p);
        _componentAnchors = new AnchorTable[_componentCount][];
        var bs = p;
        p += 2;
        for (int i = 0; i < _componentCount; i++)
        {
          var ancs = new AnchorTable[classCount];
          _componentAnchors[i] = ancs;
          for (int k = 0; k < classCount; k++)
          {
            var offset = BE.ReadUSHORT_Int(p);
            if (offset != 0)
              ancs[k] = ReadAnchorTable(bs + offset);
            p += 2;
          }
        }
      }

      public int ComponentCount
      {
        get { return _componentCount; }
      }

      public AnchorTable[][] ComponentAnchors
      {
        get { return _componentAnchors; }
      }
    }

    public class MarkToMarkAttachmentPositioning
    {
      private readonly int _posFormat;

      internal MarkToMarkAttachmentPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class MarkToMarkAttachmentPositioningFormat1 : MarkToMarkAttachmentPositioning
    {
      private readonly TU.CoverageTable _mark1Coverage; // Offset to Combining Mark Coverage table, from beginning of MarkMarkPos subtable.
      private readonly TU.CoverageTable _mark2Coverage; // Offset to Base Mark Coverage table, from beginning of MarkMarkPos subtable.
      private readonly int _classCount; // Number of Combining Mark classes defined.
      private readonly MarkArray _mark1Array; // Offset to MarkArray table for mark1, from beginning of MarkMarkPos subtable.
      private readonly AnchorTable[][] _mark2Anchors; // Offset to Mark2Array table for mark2, from beginning of MarkMarkPos subtable.
      // MarkMarkPosFormat1 subtable: Mark-to-Mark attachment positioning format 1
      // Mark array table ------------------------------
      // The array of MarkRecords is ordered by Coverage Index

      // MarkArray table
      // Type	Name	Description
      // uint16 	markCount	Number of MarkRecords
      // struct	marRecords[markCount]	Array of MarkRecords, in Coverage order

      // MarkRecord
      // Name	Description
      // uint16 	class	class defined for this mark
      // Offset16	markAnchor	Offset to Anchor table, from beginning of MarkArray table

      // Base Array Table: Base Arrays ------------------------------
      // Array of BaseRecords, in order of baseCoverage Index.

      // The baseCoverage index of each glyph ID is its position in the Coverage table

      // BaseArray table
      // Type	Name	Description
      // uint16 	baseCount	Number of BaseRecords
      // struct	baseRecords[baseCount]	Array of BaseRecords, in order of baseCoverageIndex

      // BaseRecord
      // Name	Description
      // Offset16	markAnchorOffset[classCount]	Array of offsets (one per class) to Anchor tables. Offsets are from beginning of BaseArray table, ordered by class (offsets may be NULL).
      internal unsafe MarkToMarkAttachmentPositioningFormat1(byte* p)
        : base(1) // markMarkPosFormat1: Mark-to-mark attachment positioning format1
      {
        _mark1Coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        _mark2Coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 4));
        _classCount = BE.ReadUSHORT_Int(p + 6);
        _mark1Array = new MarkArray(p + BE.ReadUSHORT_Int(p + 8));
        if (_mark1Array.Classes.Length != _mark1Coverage.GlyphCount) // markArray 中的类数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_mark1Coverage.GlyphCount, _mark1Array.Classes.Length);
        // This moves p to the Mark2Array, as in mark-to-base. Reads relative to the MarkMarkPos
        // subtable start must come before it. bs is taken afterwards, so mark2 anchor offsets
        // resolve from the Mark2Array start.
        p += BE.ReadUSHORT_Int(p + 10);// baseArray在前10节用偏移量定位
        var baseCount = BE.ReadUSHORT_Int(p);// baseArray中的基本记录的数量
        if (baseCount != _mark2Coverage.GlyphCount) // 基本记录的数量应该等于字形覆盖表的数量
          Err.InconsistentCoverageGlyphCount(_mark2Coverage.GlyphCount, baseCount);
        _mark2Anchors = new AnchorTable[baseCount][];
        var bs = p;
        p += 2;
        for (int i = 0; i < baseCount; i++)
        {
          // Mark2Anchors is indexed as [mark2CoverageIndex][mark1Class]. An anchor is null where
          // its offset is 0.
          var ancs = new AnchorTable[_classCount];
          _mark2Anchors[i] = ancs;
          for (int k = 0; k < _classCount; k++)
          {
            var offset = BE.ReadUSHORT_Int(p);
            if (offset != 0)
              ancs[k] = ReadAnchorTable(bs + offset);
            p += 2;
          }
        }
      }

      public TU.CoverageTable Mark1Coverage
      {
        get { return _mark1Coverage; }
      }

      public TU.CoverageTable Mark2Coverage
      {
        get { return _mark2Coverage; }
      }

      public int ClassCount
      {
        get { return _classCount; }
      }

      public MarkArray Mark1Array
      {
        get { return _mark1Array; }
      }

      public AnchorTable[][] Mark2Anchors
      {
        get { return _mark2Anchors; }
      }
    }

    public class ContextualPositioning
    {
      private readonly int _posFormat;

      internal ContextualPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class ContextualPositioningFormat1 : ContextualPositioning
    {
      private readonly TU.CoverageTable _coverage;
      private readonly PosRule[][] _posRuleSets;

      internal unsafe ContextualPositioningFormat1(byte* p)
        : base(1)
      {
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        // The arrays are sized by the subtable's own set count. A mismatch with the coverage is
        // reported through Err.InconsistentCoverageGlyphCount.
        var glyphCount = BE.ReadUSHORT_Int(p + 4);
        if (glyphCount != _coverage.GlyphCount)
          Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount, glyphCount);
        _posRuleSets = new PosRule[glyphCount][];
        var bs = p;
        // USHORT	posFormat	Format identifier: format = 1
        // USHORT	posRuleSetCount	Number of PosRuleSet tables
        p += 6;
        for (int i = 0; i < glyphCount; i++)
        {
          var ps = bs + BE.ReadUSHORT_Int(p);
          p += 2;
          var posCount = BE.ReadUSHORT_Int(ps);
          var poss = new PosRule[posCount];
          _posRuleSets[i] = poss;
          for (int k = 0; k < posCount; k++)
          {
            // The k-th rule offset follows the rule set's 2-byte count and is relative to the rule
            // set start. For example, k = 3 reads the offset at ps + 8.
            var pr = ps + BE.ReadUSHORT_Int(ps, (k << 1) + 2);
            // Rule set i belongs to coverage index i, so the glyph at that coverage index becomes
            // the first input of every rule in the set.
            poss[k] = new PosRule(pr, _coverage.Glyphs[i]);
          }
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public PosRule[][] PosRuleSets
      {
        get { return _posRuleSets; }
      }
    }

    public class ContextualPositioningFormat2 : ContextualPositioning
    {
      private readonly TU.CoverageTable _coverage;
      private readonly PosClassRule[][] _posClassSets;
      private readonly TU.ClassDefTable _classDef;

      internal unsafe ContextualPositioningFormat2(byte* p)
        : base(2)
      {
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var bs = p;
        _classDef = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 4), false);
        var posClassSetCount = BE.ReadUSHORT_Int(p + 6);
        // An entry stays null when its set offset is 0, so readers must check each element of
        // PosClassSets.
        _posClassSets = new PosClassRule[posClassSetCount][];
        p += 8;
        for (int i = 0; i < posClassSetCount; i++)
        {
          var pcsOff = BE.ReadUSHORT_Int(p);
          p += 2;
          if (pcsOff != 0) // 如果为空，就表示没有对应类值的上下文
          {
            var pcs = bs + pcsOff;
            var posClsCount = BE.ReadUSHORT_Int(pcs);
            var pcrs = new PosClassRule[posClsCount];
            _posClassSets[i] = pcrs;
            for (int k = 0; k < posClsCount; k++)
            {
              var pc = pcs + BE.ReadUSHORT_Int(pcs, (k << 1) + 2);
              // The set index is the input class of the first glyph, so it becomes the rule's
              // first class.
              pcrs[k] = new PosClassRule(pc, (ushort)i);
            }
          }
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public PosClassRule[][] PosClassSets
      {
        get { return _posClassSets; }
      }

      public TU.ClassDefTable ClassDef
      {
        get { return _classDef; }
      }
    }

    public class ContextualPositioningFormat3 : ContextualPositioning
    {
      private readonly TU.CoverageTable[] _coverages;
      private readonly PosLookup[] _posLookups;

      // posFormat 3  Format identifier: format = 3
      // USHORT glyphCount  Number of glyphs in the input glyph sequence
      // USHORT posCount  Number of PosLookupRecords

      internal unsafe ContextualPositioningFormat3(byte* p)
        : base(3)
      {
        // The header is 6 bytes. The input coverage offsets follow it, one per input position, and
        // the PosLookup records follow them directly.
        var glyphCount = BE.ReadUSHORT_Int(p + 2);
        var posCount = BE.ReadUSHORT_Int(p + 4);
        _coverages = new TU.CoverageTable[glyphCount];
        _posLookups = new PosLookup[posCount];
        var bs = p;
        p += 6;
        for (int i = 0; i < glyphCount; i++)
        {
          _coverages[i] = new TU.CoverageTable(bs + BE.ReadUSHORT_Int(p));
          p += 2;
        }
        for (int i = 0; i < posCount; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public TU.CoverageTable[] Coverages
      {
        get { return _coverages; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public class PosRule
    {
      private readonly ushort[] _inputs;
      private readonly PosLookup[] _posLookups;

      internal unsafe PosRule(byte* p, ushort firstInput)
      {
        var glyphCount = BE.ReadUSHORT_Int(p);
        var posCount = BE.ReadUSHORT_Int(p + 2);
        _inputs = new ushort[glyphCount];
        _posLookups = new PosLookup[posCount];
        p += 4;
        // The rule stores glyphCount-1 glyphs, because the first input is the coverage glyph the
        // rule set belongs to and is supplied by the caller. A glyphCount of 0 makes this
        // assignment throw IndexOutOfRangeException.
        _inputs[0] = firstInput;
        for (int i = 1; i < glyphCount; i++)
        {
          _inputs[i] = BE.ReadUSHORT(p);
          p += 2;
        }

        for (int i = 0; i < posCount; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public ushort[] Inputs
      {
        get { return _inputs; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public class PosClassRule
    {
      private readonly ushort[] _inputClasses;
      private readonly PosLookup[] _posLookups;

      // PosClassRule table
      // Type	Name	Description
      // USHORT	glyphCount	Number of glyphs in the input sequence, including the first glyph (specified in the Coverage table).
      // USHORT	posCount	Number of PosLookupRecords
      // USHORT	inputGlyphs[glyphCount-1]	Array of class values to be matched against the input glyph sequence, beginning with the second glyph.
      // PosLookupRecord	lookupRecords[posCount]	Array of PosLookup records.

      internal unsafe PosClassRule(byte* p, ushort firstClass)
      {
        var classCount = BE.ReadUSHORT_Int(p);
        var posCount = BE.ReadUSHORT_Int(p + 2);
        _inputClasses = new ushort[classCount];
        _posLookups = new PosLookup[posCount];
        p += 4;
        // The first class is the index of the class set holding this rule and is supplied by the
        // caller, so only classCount-1 classes are read. A classCount of 0 makes this assignment
        // throw IndexOutOfRangeException.
        _inputClasses[0] = firstClass;
        for (int i = 1; i < classCount; i++)
        {
          _inputClasses[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        for (int i = 0; i < posCount; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public ushort[] InputClasses
      {
        get { return _inputClasses; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public class ChainingContextualPositioning
    {
      private readonly int _posFormat;

      internal ChainingContextualPositioning(int posFormat)
      {
        _posFormat = posFormat;
      }

      public int PosFormat
      {
        get
        {
          return _posFormat;
        }
      }
    }

    public class ChainingContextualPositioningFormat1 : ChainingContextualPositioning
    {
      private readonly TU.CoverageTable _coverage;
      private readonly ChainPosRule[][] _chainPosSets;

      internal unsafe ChainingContextualPositioningFormat1(byte* p)
        : base(1)
      {
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        // The arrays are sized by the subtable's own set count. A mismatch with the coverage is
        // reported through Err.InconsistentCoverageGlyphCount.
        var glyphCount = BE.ReadUSHORT_Int(p + 4);
        if (glyphCount != _coverage.GlyphCount)
          Err.InconsistentCoverageGlyphCount(_coverage.GlyphCount, glyphCount);
        _chainPosSets = new ChainPosRule[glyphCount][];
        var bs = p;
        // uint16 	posFormat 	Format identifier: format = 1
        // Offset16 	coverageOffset 	Offset to Coverage table, from beginning of ChainPos subtable
        // uint16 	chainPosRuleSetCount 	Number of ChainPosRuleSet tables - must equal glyphCount in Coverage table
        // Offset16 	chainPosRuleSetOffsets[chainPosRuleSetCount] 	Array of offsets to ChainPosRuleSet tables. Offsets are from beginning of ChainPos subtable, ordered by Coverage Index.
        p += 6;
        for (int i = 0; i < glyphCount; i++)
        {
          var ps = bs + BE.ReadUSHORT_Int(p);
          p += 2;
          var posCount = BE.ReadUSHORT_Int(ps);
          var poss = new ChainPosRule[posCount];
          _chainPosSets[i] = poss;
          for (int k = 0; k < posCount; k++)
          {
            var pr = ps + BE.ReadUSHORT_Int(ps, (k << 1) + 2);
            // Rule set i belongs to coverage index i, so that coverage glyph becomes the first
            // input of each chain rule in the set.
            poss[k] = new ChainPosRule(pr, _coverage.Glyphs[i]);
          }
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public ChainPosRule[][] ChainPosSets
      {
        get { return _chainPosSets; }
      }
    }

    public class ChainingContextualPositioningFormat2 : ChainingContextualPositioning
    {
      private readonly TU.CoverageTable _coverage;
      private readonly ChainPosClassRule[][] _chainPosSets;
      private readonly TU.ClassDefTable _backtrackClassDef; // Offset to ClassDef table containing backtrack sequence context, from beginning of ChainContextPos subtable.
      private readonly TU.ClassDefTable _inputClassDef; // Offset to ClassDef table containing input sequence context, from beginning of ChainContextPos subtable.
      private readonly TU.ClassDefTable _lookaheadClassDef; // Offset to ClassDef table containing lookahead sequence context, from beginning of ChainContextPos subtable.

      internal unsafe ChainingContextualPositioningFormat2(byte* p)
        : base(2)
      {
        // ChainContextPosFormat2: Chaining Context Positioning Format 2: Class-based Chaining Context Glyph Positioning
        // uint16 	posFormat 	Format identifier: format = 2
        _coverage = new TU.CoverageTable(p + BE.ReadUSHORT_Int(p + 2));
        var bs = p;
        _backtrackClassDef = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 4), false);
        _inputClassDef = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 6), false);
        _lookaheadClassDef = new TU.ClassDefTable(bs + BE.ReadUSHORT_Int(p + 8), false);
        var chainPosClassSetCount = BE.ReadUSHORT_Int(p + 10);
        // An entry stays null when its set offset is 0, so readers must check each element of
        // ChainPosSets.
        _chainPosSets = new ChainPosClassRule[chainPosClassSetCount][];
        p += 12;// uint16 posFormat coverageOffset backtrackClassDefOffset inputClassDefOffset lookaheadClassDefOffset chainPosClassSetCount
        for (int i = 0; i < chainPosClassSetCount; i++)
        {
          var pcsOff = BE.ReadUSHORT_Int(p);
          p += 2;
          if (pcsOff != 0) // 如果为空，就表示没有对应类值的上下文
          {
            var pcs = bs + pcsOff;
            var posClsCount = BE.ReadUSHORT_Int(pcs);
            var pcrs = new ChainPosClassRule[posClsCount];
            _chainPosSets[i] = pcrs;
            for (int k = 0; k < posClsCount; k++)
            {
              var pc = pcs + BE.ReadUSHORT_Int(pcs, (k << 1) + 2);
              // The set index is the input class of the first glyph and becomes the first entry of
              // the rule's input classes.
              pcrs[k] = new ChainPosClassRule(pc, (ushort)i);
            }
          }
        }
      }

      public TU.CoverageTable Coverage
      {
        get { return _coverage; }
      }

      public ChainPosClassRule[][] ChainPosSets
      {
        get { return _chainPosSets; }
      }

      public TU.ClassDefTable BacktrackClassDef
      {
        get { return _backtrackClassDef; }
      }

      public TU.ClassDefTable InputClassDef
      {
        get { return _inputClassDef; }
      }

      public TU.ClassDefTable LookaheadClassDef
      {
        get { return _lookaheadClassDef; }
      }
    }

    public class ChainingContextualPositioningFormat3 : ChainingContextualPositioning
    {
      private readonly TU.CoverageTable[] _backtrackCoverages;
      private readonly TU.CoverageTable[] _inputCoverages;
      private readonly TU.CoverageTable[] _lookaheadCoverages;
      private readonly PosLookup[] _posLookups;

      internal unsafe ChainingContextualPositioningFormat3(byte* p)
        : base(3)
      {
        // Chained Contexts Positioning Format 3: Coverage-based Glyph Contexts
        // uint16 	posFormat 	Format identifier: format = 3
        // uint16 	backtrackGlyphCount 	Number of glyphs in the backtrack sequence
        var backtrackGlyphCount = BE.ReadUSHORT_Int(p + 2);
        var bs = p;
        p += 4;

        // Offset16 	backtrackCoverageOffsets[backtrackGlyphCount] 	Array of offsets to coverage tables in backtrack sequence, in glyph sequence order. Offsets are from beginning of ChainPos subtable
        TU.CoverageTable[] coverages = new TU.CoverageTable[backtrackGlyphCount];
        _backtrackCoverages = coverages;
        for (int i = 0; i < backtrackGlyphCount; i++)
        {
          coverages[i] = new TU.CoverageTable(bs + BE.ReadUSHORT_Int(p));
          p += 2;
        }

        // uint16 	inputGlyphCount 	Number of glyphs in the input sequence
        var inputGlyphCount = BE.ReadUSHORT_Int(p);

        // Offset16 	inputCoverageOffsets[inputGlyphCount] 	Array of offsets to coverage tables in input sequence, in glyph sequence order. Offsets are from beginning of ChainPos subtable
        coverages = new TU.CoverageTable[inputGlyphCount];
        _inputCoverages = coverages;
        p += 2;
        for (int i = 0; i < inputGlyphCount; i++)
        {
          coverages[i] = new TU.CoverageTable(bs + BE.ReadUSHORT_Int(p));
          p += 2;
        }

        // uint16 	lookaheadGlyphCount 	Number of glyphs in the lookahead sequence
        var lookaheadGlyphCount = BE.ReadUSHORT_Int(p);

        // Offset16 	lookaheadCoverageOffsets[lookaheadGlyphCount] 	Array of offsets to coverage tables in lookahead sequence, in glyph sequence order. Offsets are from beginning of ChainPos subtable
        coverages = new TU.CoverageTable[lookaheadGlyphCount];
        _lookaheadCoverages = coverages;
        p += 2;
        for (int i = 0; i < lookaheadGlyphCount; i++)
        {
          coverages[i] = new TU.CoverageTable(bs + BE.ReadUSHORT_Int(p));
          p += 2;
        }

        // uint16 	posCount 	Number of PosLookupRecords
        var posCount = BE.ReadUSHORT_Int(p);
        _posLookups = new PosLookup[posCount];
        p += 2;
        for (int i = 0; i < posCount; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public TU.CoverageTable[] BacktrackCoverages
      {
        get { return _backtrackCoverages; }
      }

      public TU.CoverageTable[] InputCoverages
      {
        get { return _inputCoverages; }
      }

      public TU.CoverageTable[] LookaheadCoverages
      {
        get { return _lookaheadCoverages; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public class ChainPosRule
    {
      private readonly ushort[] _backtracks;
      private readonly ushort[] _inputs;
      private readonly ushort[] _lookaheads;
      private readonly PosLookup[] _posLookups;

      // ChainPosRule Table
      // Type	Name	Description
      // uint16 	backtrackGlyphCount	Number of glyphs in the backtracking sequence.
      // uint16 	backtrackSequence[backtrackGlyphCount]	Array of backtracking glyph IDs.
      // uint16 	inputGlyphCount 	Number of glyphs in the input sequence.
      // uint16 	inputSequence[inputGlyphCount-1]	Array of input glyph IDs (start with second glyph).
      // uint16 	lookaheadGlyphCount	Number of glyphs in the lookahead sequence.
      // uint16 	lookAheadSequence[lookaheadGlyphCount]	Array of lookahead glyph IDs.
      // uint16 	posCount 	Number of PosLookupRecords
      // struct	posLookupRecords[posCount]	Array of PosLookupRecords.

      internal unsafe ChainPosRule(byte* p, ushort firstInput)
      {
        // Four counted arrays follow one another, and each count sits directly after the previous
        // array. p must therefore step through every element in this order.
        var glyphCount = BE.ReadUSHORT_Int(p);
        _backtracks = new ushort[glyphCount];
        p += 2;
        for (int i = 0; i < glyphCount; i++)
        {
          _backtracks[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        glyphCount = BE.ReadUSHORT_Int(p);
        _inputs = new ushort[glyphCount];
        p += 2;
        // The first input glyph comes from the caller (the coverage glyph of the rule set), so
        // only glyphCount-1 glyphs are read. A count of 0 makes this assignment throw
        // IndexOutOfRangeException.
        _inputs[0] = firstInput;
        for (int i = 1; i < glyphCount; i++)
        {
          _inputs[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        glyphCount = BE.ReadUSHORT_Int(p);
        _lookaheads = new ushort[glyphCount];
        p += 2;
        for (int i = 0; i < glyphCount; i++)
        {
          _lookaheads[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        glyphCount = BE.ReadUSHORT_Int(p);
        _posLookups = new PosLookup[glyphCount];
        p += 2;
        for (int i = 0; i < glyphCount; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public ushort[] Backtracks
      {
        get { return _backtracks; }
      }

      public ushort[] Inputs
      {
        get { return _inputs; }
      }

      public ushort[] Lookaheads
      {
        get { return _lookaheads; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public class ChainPosClassRule
    {
      private readonly ushort[] _backtrackClasses;
      private readonly ushort[] _inputClasses;
      private readonly ushort[] _lookaheadClasses;
      private readonly PosLookup[] _posLookups;

      // chainPosClassRule Table
      // Type	Name	Description
      // uint16 	backtrackGlyphCount	Number of glyphs in the backtracking sequence.
      // uint16 	backtrackClassArray [backtrackGlyphCount]	Array of backtracking classes(in order, immediately preceding the value of inputGlyphCount).
      // uint16 	inputGlyphCount 	Total number of classes in the input sequence. (includes the first glyph).
      // uint16 	inputClassArray[inputGlyphCount - 1]	Array of input classes, beginning with the second glyph position.
      // uint16 	lookaheadGlyphCount	Number of glyphs in the lookahead sequence.
      // uint16 	lookAheadClassArray[lookaheadGlyphCount]	Array of lookahead classes(in order, immediately following the value of inputGlyphCount).
      // uint16 	posCount 	Number of PosLookupRecords
      // struct	posLookupRecords[posCount]	Array of PosLookupRecords.
      internal unsafe ChainPosClassRule(byte* p, ushort firstClass)
      {
        // The four counted arrays are contiguous, so each count is read only after p has passed
        // the whole previous array.
        var count = BE.ReadUSHORT_Int(p);
        _backtrackClasses = new ushort[count];
        p += 2;
        for (int i = 0; i < count; i++)
        {
          _backtrackClasses[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        count = BE.ReadUSHORT_Int(p);
        _inputClasses = new ushort[count];
        p += 2;
        // The first input class is the class set index supplied by the caller, so only count-1
        // classes are read. A count of 0 makes this assignment throw IndexOutOfRangeException.
        _inputClasses[0] = firstClass;
        for (int i = 1; i < count; i++)
        {
          _inputClasses[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        count = BE.ReadUSHORT_Int(p);
        _lookaheadClasses = new ushort[count];
        p += 2;
        for (int i = 0; i < count; i++)
        {
          _lookaheadClasses[i] = BE.ReadUSHORT(p);
          p += 2;
        }
        count = BE.ReadUSHORT_Int(p);
        _posLookups = new PosLookup[count];
        p += 2;
        for (int i = 0; i < count; i++)
        {
          _posLookups[i] = new PosLookup(ref p);
        }
      }

      public ushort[] BacktrackClasses
      {
        get { return _backtrackClasses; }
      }

      public ushort[] InputClasses
      {
        get { return _inputClasses; }
      }

      public ushort[] LookaheadClasses
      {
        get { return _lookaheadClasses; }
      }

      public PosLookup[] PosLookups
      {
        get { return _posLookups; }
      }
    }

    public struct PosLookup
    {
      private readonly ushort _sequenceIndex;
      private readonly ushort _lookupListIndex;

      internal unsafe PosLookup(ref byte* p)
      {
        // A PosLookupRecord is 4 bytes. p is advanced by reference so consecutive records are read
        // in one pass. LookupListIndex refers to a slot of GposTable.LookupList.
        _sequenceIndex = BE.ReadUSHORT(p);
        _lookupListIndex = BE.ReadUSHORT(p + 2);
        p += 4;
      }

      public int SequenceIndex
      {
        get { return _sequenceIndex; }
      }

      public int LookupListIndex
      {
        get { return _lookupListIndex; }
      }
    }

    /// <summary>
    /// The fields are public and mutable. A field absent from the value format is 0.
    /// </summary>
    public class ValueRecord
    {
      public short XPlacement;
      public short XAdvance;
      public short YPlacement;
      public short YAdvance;

      internal ValueRecord(short xPlacement, short xAdvance, short yPlacement, short yAdvance)
      {
        XPlacement = xPlacement;
        XAdvance = xAdvance;
        YPlacement = yPlacement;
        YAdvance = yAdvance;
      }
    }

    public class AnchorTable
    {
      private readonly short _xCoordinate;
      private readonly short _yCoordinate;

      internal AnchorTable(short x, short y)
      {
        _xCoordinate = x;
        _yCoordinate = y;
      }

      public int XCoordinate
      {
        get { return _xCoordinate; }
      }

      public int YCoordinate
      {
        get { return _yCoordinate; }
      }

      public virtual int AnchorPoint
      {
        get
        {
          // -1 is the value for an anchor without a contour point index.
          return -1;
        }
      }
    }

    /// <summary>
    /// Created only for anchor format 2, where a contour point index follows the coordinates.
    /// </summary>
    public class AnchorTableAP : AnchorTable
    {
      private readonly int _anchorPoint;

      internal AnchorTableAP(short x, short y, int anchorPoint)
        : base(x, y)
      {
        _anchorPoint = anchorPoint;
      }

      public override int AnchorPoint
      {
        get { return _anchorPoint; }
      }
    }

    public class MarkArray
    {
      private readonly ushort[] _classes;
      private readonly AnchorTable[] _anchors;

      internal unsafe MarkArray(byte* p)
      {
        // Each MarkRecord is 4 bytes: the mark class, then an anchor offset counted from the
        // MarkArray start. Classes[i] and Anchors[i] describe the mark at coverage index i.
        var markCount = BE.ReadUSHORT_Int(p);
        _classes = new ushort[markCount];
        _anchors = new AnchorTable[markCount];
        var bs = p;
        p += 2;
        for (int i = 0; i < markCount; i++)
        {
          _classes[i] = BE.ReadUSHORT(p);
          _anchors[i] = ReadAnchorTable(bs + BE.ReadUSHORT_Int(p + 2));
          p += 4;
        }
      }

      public ushort[] Classes
      {
        get { return _classes; }
      }

      public AnchorTable[] Anchors
      {
        get { return _anchors; }
      }
    }

    #endregion ** embedded classes
  }
}
