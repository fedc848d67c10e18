/*
 * Parses TrueType-style glyph outline data into objects that expose per-point coordinates,
 * on-curve bits and contour ranges. The table constructor walks the loca offsets and builds a
 * SimpleGlyph or a CompositeGlyph for each non-empty glyph record. Simple glyphs decode all their
 * points at once. Composite glyphs only record their component list and transforms. Their points
 * are built later, on the first EnsureContoursUpdated call, by copying and transforming the points
 * of the referenced glyphs from the shared glyph array.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.Documents.Text
{
    internal class GlyphDrawTable : IFontTable
    {
        private readonly GlyphBase[] _glyphs;

        /// <summary>
        /// Expects offsets to hold numGlyphs + 1 entries, with offsets relative to p. A glyph whose
        /// next offset equals its own has no outline data, so its slot stays null; every later
        /// consumer skips null slots.
        /// </summary>
        internal unsafe GlyphDrawTable(byte* p, LocaTable loca, int numGlyphs)
        {
            _glyphs = new GlyphBase[numGlyphs];

            var offsets = loca.Offsets;
            for (int i = 0; i < numGlyphs; i++)
            {
                int compLen = offsets[i + 1] - offsets[i];
                if (compLen > 0)
                {
                    byte* q = p + offsets[i];
                    // The first signed 16-bit value of a glyph record is its contour count. A
                    // negative count marks a composite record.
                    int numContours = BE.ReadSHORT_Int(q);
                    GlyphBase g;
                    if (numContours >= 0)
                        g = new SimpleGlyph(q, numContours);
                    else
                        g = new CompositeGlyph(q, _glyphs);

                    _glyphs[i] = g;
                }
            }
        }

        public GlyphBase[] Glyphs => _glyphs;

        /// <summary>
        /// Holds an inclusive range of point indices. For example, Contour(3, 5) gives StartPoint 3
        /// and EndPoint 7, and NumberOfPoints gives back 7 - 3 + 1 = 5.
        /// </summary>
        public struct Contour
        {
            public int StartPoint;
            public int EndPoint;

            public int NumberOfPoints => EndPoint - StartPoint + 1;

            internal Contour(int startPoint, int numberOfPoints)
            {
                StartPoint = startPoint;
                EndPoint = startPoint + numberOfPoints - 1;
            }
        }

        public abstract class GlyphBase
        {
            /// <summary>
            /// Packed bit set created by U.CreateBits, with one bit per point index. A set bit
            /// means that point lies on the curve.
            /// </summary>
            protected uint[] _isOnCurve;
            protected Contour[] _contours;
            protected byte[] _instructions;
            protected int _numberOfPoints;

            public abstract float GetX(int pointIndex);

            public abstract float GetY(int pointIndex);

            /// <summary>
            /// Reads the bounding box that follows the 2-byte contour count in the glyph header, so
            /// p must point at the start of the record.
            /// </summary>
            internal unsafe void ParseBoundingRect(byte* p)
            {
                _xMin = BE.ReadSHORT(p + 2);
                _yMin = BE.ReadSHORT(p + 4);
                _xMax = BE.ReadSHORT(p + 6);
                _yMax = BE.ReadSHORT(p + 8);
            }

            public int NumberOfPoints => _numberOfPoints;

            public uint[] IsOnCurve => _isOnCurve;

            public Contour[] Contours => _contours;

            private short _xMin;
            public short XMin => _xMin;

            private short _yMin;
            public short YMin => _yMin;

            private short _xMax;
            public short XMax => _xMax;

            private short _yMax;
            public short YMax => _yMax;

            public byte[] Instructions => _instructions;

            /// <summary>
            /// Simple glyphs fill _contours in their constructor, so only composites do work here.
            /// The unlocked null check skips the lock once contours exist. The second check inside
            /// the lock stops two threads from both building the same glyph.
            /// </summary>
            public void EnsureContoursUpdated()
            {
                if (_contours == null &&
                    this is CompositeGlyph)
                {
                    lock (_syncObj)
                    {
                        if (_contours == null)
                        {
                            UpdateContours();
                        }
                    }
                }
            }

            /// <summary>
            /// The lock object is static, so building any composite glyph blocks the building of
            /// every other one in the process.
            /// </summary>
            private static readonly object _syncObj = new object();

            protected virtual void UpdateContours()
            {
                // nop
            }
        }

        public class SimpleGlyph : GlyphBase
        {
            const int FLAG_OnCurve = 1;
            const int FLAG_XShortVector = 2;
            const int FLAG_YShortVector = 4;
            const int FLAG_Repeat = 8;
            const int FLAG_XIsSame = 16;
            const int FLAG_YIsSame = 32;

            private readonly short[] _xCoordinates;
            private readonly short[] _yCoordinates;

            /// <summary>
            /// Decodes, in order, the header, endPtsOfContours, the instructions, the flags, then
            /// all x deltas and then all y deltas. Each step advances p past the bytes it consumed.
            /// </summary>
            public unsafe SimpleGlyph(byte* p, int numberOfContours)
            {
                ParseBoundingRect(p);

                // Skips the 10-byte header: the contour count plus four bounding-box values.
                p += 10;

                int end = 0;
                _contours = new Contour[numberOfContours];
                for (int i = 0; i < numberOfContours; i++)
                {
                    // Each entry is the last point index of a contour, read at byte offset 2*i.
                    // For example, entries 3 and 7 give contours 0..3 and 4..7, and end becomes 8,
                    // the total point count.
                    int next = BE.ReadUSHORT(p, i << 1) + 1;
                    _contours[i] = new Contour(end, next - end);
                    end = next;
                }

                p += numberOfContours << 1;
                _numberOfPoints = end;

                var isOnCurve = U.CreateBits(end + 4); //add enough bits for the metrics = 4 points
                _isOnCurve = isOnCurve;

                int instructionLength = BE.ReadUSHORT_Int(p);
                _instructions = instructionLength != 0 ? U.ReadBytes(p + 2, instructionLength) : Const.NoInstructions;

                p += instructionLength + 2;

                // A glyph with zero contours has no flag or coordinate data, so the coordinate
                // arrays stay null.
                if (numberOfContours == 0)
                    return;

                var flags = new byte[end];
                for (int j = 0; j < end; j++)
                {
                    byte flag;
                    flags[j] = flag = *p;
                    bool isSet;
                    if (isSet = (flag & FLAG_OnCurve) != 0)
                        U.SetBit(isOnCurve, j);

                    p++;
                    // A repeat flag is followed by a count byte. With count 2, the same flag
                    // applies to points j, j+1 and j+2. The line j += rep, together with the
                    // loop's own increment, then moves to j+3.
                    if ((flag & FLAG_Repeat) != 0)
                    {
                        int rep = *p;
                        for (int k = 1; k <= rep; k++)
                        {
                            flags[j + k] = flag;
                            if (isSet)
                                U.SetBit(isOnCurve, j + k);
                        }

                        j += rep;

                        p++;
                    }
                }

                _xCoordinates = new short[end];
                _yCoordinates = new short[end];

                int start = 0;

                for (int i = 0; i < end; i++)
                {
                    int flag = flags[i];

                    int dx = 0;
                    // With the short-vector bit set, one unsigned byte is read, and the same bit
                    // gives its sign: set means +5, clear means -5 for a byte of 5. With the
                    // short-vector bit clear, a set same bit means a delta of 0 (repeat the
                    // previous x). Otherwise a signed 16-bit delta follows.
                    if ((flag & FLAG_XShortVector) != 0)
                    {
                        dx = *p;
                        p++;
                        if ((flag & FLAG_XIsSame) == 0)
                            dx = -dx;
                    }
                    else if ((flag & FLAG_XIsSame) == 0)
                    {
                        dx = BE.ReadSHORT_Int(p);
                        p += 2;
                    }

                    // Coordinates are stored as deltas from the previous point, so a running sum
                    // gives absolute values. For example, deltas 10 and -5 give x values 10 and 5.
                    start += dx;
                    _xCoordinates[i] = (short)start;
                }

                start = 0;
                // The y deltas follow only after every x delta in the stream. That is why they use
                // a second loop over the same flags.
                for (int i = 0; i < end; i++)
                {
                    int flag = flags[i];

                    int dy = 0;
                    if ((flag & FLAG_YShortVector) != 0)
                    {
                        dy = *p;
                        p++;
                        if ((flag & FLAG_YIsSame) == 0)
                            dy = -dy;
                    }
                    else if ((flag & FLAG_YIsSame) == 0)
                    {
                        dy = BE.ReadSHORT_Int(p);
                        p += 2;
                    }

                    start += dy;
                    _yCoordinates[i] = (short)start;
                }
            }

            public override float GetX(int pointIndex)
            {
                return _xCoordinates[pointIndex];
            }

            public override float GetY(int pointIndex)
            {
                return _yCoordinates[pointIndex];
            }
        }

        /// <summary>
        /// The CompoundGlyph is a glyph that is composed of multiple simple glyphs (components).
        /// </summary>
        public class CompositeGlyph : GlyphBase
        {
            private const int FLAG_Arg1And2AreWords = 1;
            private const int FLAG_ArgsAreXYValues = 2;
            private const int FLAG_RoundXYToGrid = 4;
            private const int FLAG_WeHaveAScale = 8;
            private const int FLAG_MoreComponents = 32;
            private const int FLAG_WeHaveAnXAndYScale = 64;
            private const int FLAG_WeHaveATwoByTwo = 128;
            private const int FLAG_WeHaveInstructions = 256;
            private const int FLAG_UseMyMetrics = 512;
            private const int FLAG_OverlapCompound = 1024;
            private const int FLAG_ScaledComponentOffset = 2048;
            private const int FLAG_UnscaledComponentOffset = 4096;

            private readonly GlyphBase[] _glyphs;
            private readonly List<GlyphComponent> _components;

            private float[] _xCoordinates;
            private float[] _yCoordinates;

            /// <summary>
            /// Parses the list of component records until one lacks the more-components flag, then
            /// reads optional instructions. No coordinates are computed here.
            /// </summary>
            internal unsafe CompositeGlyph(byte* p, GlyphBase[] glyphs)
            {
                _glyphs = glyphs;
                ParseBoundingRect(p);

                p += 10;

                int flags = 0;
                _components = new List<GlyphComponent>();

                bool haveInstructions = false;
                do
                {
                    var component = new GlyphComponent();

                    flags = BE.ReadUSHORT_Int(p);
                    // Keeps only the flag bits needed after parsing. This leaves bits 16 and up
                    // free for the component's own state bits: UseMatchingPoints, HasScale and
                    // HasRotation.
                    component.Flags = flags & (FLAG_RoundXYToGrid | FLAG_UseMyMetrics | FLAG_OverlapCompound | FLAG_ScaledComponentOffset | FLAG_UnscaledComponentOffset);
                    component.GlyphIndex = BE.ReadUSHORT(p + 2);

                    p += 4;

                    //argument 1 and 2
                    if ((flags & FLAG_Arg1And2AreWords) != 0)
                    {
                        //args are short
                        if ((flags & FLAG_ArgsAreXYValues) != 0)
                        {
                            component.E = BE.ReadSHORT(p);
                            component.F = BE.ReadSHORT(p + 2);
                        }
                        else
                        {
                            // In this form the arguments are point indices, not offsets. E and F
                            // are computed later from already-placed points, in UpdateContours.
                            component.CompoundPointIndex = BE.ReadUSHORT(p);
                            component.ComponentIndex = BE.ReadUSHORT(p + 2);
                            component.UseMatchingPoints = true;
                        }
                        p += 4;
                    }
                    else
                    {
                        //args are byte
                        if ((flags & FLAG_ArgsAreXYValues) != 0)
                        {
                            // The byte-sized offsets are signed, so each is cast through sbyte to
                            // keep negative values.
                            component.E = (sbyte)*p;
                            component.F = (sbyte)p[1];
                        }
                        else
                        {
                            component.CompoundPointIndex = *p;
                            component.ComponentIndex = p[1];
                            component.UseMatchingPoints = true;
                        }

                        p += 2;
                    }

                    if ((flags & FLAG_WeHaveAScale) != 0)
                    {
                        float f = BE.ReadF2DOT14(p);
                        component.A = f;
                        component.D = f;

                        component.HasScale = true;
                        p += 2;
                    }
                    else if ((flags & FLAG_WeHaveAnXAndYScale) != 0)
                    {
                        component.A = BE.ReadF2DOT14(p);
                        component.D = BE.ReadF2DOT14(p + 2);

                        component.HasScale = true;
                        p += 4;
                    }
                    else if ((flags & FLAG_WeHaveATwoByTwo) != 0)
                    {
                        component.A = BE.ReadF2DOT14(p);
                        component.B = BE.ReadF2DOT14(p + 2);
                        component.C = BE.ReadF2DOT14(p + 4);
                        component.D = BE.ReadF2DOT14(p + 6);

                        component.HasScale = true;
                        component.HasRotation = true;
                        p += 8;
                    }
                    else
                    {
                        // With no transform record, the matrix is identity on the diagonal. B and
                        // C stay 0.
                        component.A = 1;
                        component.D = 1;
                    }

                    // For matching-point components, E and F are not known yet. The Apple offset
                    // scaling is applied after they are computed in UpdateContours.
                    if (!component.UseMatchingPoints)
                        component.ApplyAppleScale();

                    haveInstructions |= ((flags & FLAG_WeHaveInstructions) != 0);
                    _components.Add(component);
                }
                while ((flags & FLAG_MoreComponents) != 0);

                // Instructions follow the last component record and are present only if any
                // component set the have-instructions flag.
                int instructionLength = haveInstructions ? BE.ReadUSHORT_Int(p) : 0;
                _instructions = instructionLength != 0 ? U.ReadBytes(p + 2, instructionLength) : Const.NoInstructions;
            }

            public int NumberOfComponents => _components.Count;

            internal List<GlyphComponent> Components => _components;

            public int GetGlyphIndex(int componentIndex)
            {
                return _components[componentIndex].GlyphIndex;
            }

            public override float GetX(int pointIndex)
            {
                return _xCoordinates[pointIndex];
            }

            public override float GetY(int pointIndex)
            {
                return _yCoordinates[pointIndex];
            }

            /// <summary>
            /// Re-entry guard: if building this glyph's contours reaches this same glyph again
            /// through its components, the inner call returns at once instead of recursing without
            /// end.
            /// </summary>
            bool _inGetContours;
            protected override void UpdateContours()
            {
                if (_inGetContours)
                    return;

                _inGetContours = true;

                try
                {
                    // The first pass counts contours and points across the non-null components.
                    // Nested composites are built first through EnsureContoursUpdated. These
                    // totals size every array before the second pass fills them.
                    int numContours = 0;
                    int numPoints = 0;

                    for (int i = 0; i < _components.Count; i++)
                    {
                        var g = _glyphs[_components[i].GlyphIndex];
                        if (g != null)
                        {
                            g.EnsureContoursUpdated();
                            numContours += g.Contours.Length;
                            numPoints += g.NumberOfPoints;
                        }
                    }

                    _numberOfPoints = numPoints;

                    var isOnCurve = U.CreateBits(numPoints + 4); //add space for the 4 metric points
                    _isOnCurve = isOnCurve;

                    var contours = new Contour[numContours];

                    _xCoordinates = new float[numPoints];
                    _yCoordinates = new float[numPoints];

                    numContours = 0;
                    numPoints = 0;
                    for (int i = 0; i < _components.Count; i++)
                    {
                        var component = _components[i];

                        var g = _glyphs[component.GlyphIndex];
                        if (g == null)
                            continue;

                        //old fonts : MS TT parent glyphs or Apple glyphs:
                        if (component.UseMatchingPoints)
                        {
                            int compoundPointIndex = component.CompoundPointIndex;
                            int cindex = component.ComponentIndex;

                            // The parent point must already have been written by an earlier
                            // component in this same pass. So E and F shift the child so that its
                            // point ComponentIndex lands on the parent's point CompoundPointIndex.
                            float x = _xCoordinates[compoundPointIndex];
                            float y = _yCoordinates[compoundPointIndex];

                            component.E = x - g.GetX(cindex);
                            component.F = y - g.GetY(cindex);

                            component.ApplyAppleScale();
                        }

                        var subOnCurve = g.IsOnCurve;
                        foreach (var srcContour in g.Contours)
                        {
                            // Contours are renumbered to start at the current point count, so each
                            // component's points follow the previous component's points in the
                            // combined arrays.
                            contours[numContours] = new Contour(numPoints, srcContour.NumberOfPoints);
                            numContours++;

                            for (int j = srcContour.StartPoint; j <= srcContour.EndPoint; j++)
                            {
                                // On-curve bits are copied from the component's own index j to the
                                // combined index numPoints.
                                if (U.GetBit(subOnCurve, j))
                                    U.SetBit(isOnCurve, numPoints);

                                float x = g.GetX(j);
                                float y = g.GetY(j);

                                component.Translate(ref x, ref y);
                                _xCoordinates[numPoints] = x;
                                _yCoordinates[numPoints] = y;
                                numPoints++;
                            }
                        }
                    }

                    // Contours are published last, with a volatile write. This is because a
                    // non-null _contours is the signal EnsureContoursUpdated uses to skip
                    // building; the coordinate and on-curve arrays are already assigned by then.
                    Volatile.Write(ref _contours, contours);
                }
                finally
                {
                    _inGetContours = false;
                }
            }

            /// <summary>
            /// Holds one component's 2x3 affine transform (A, B, C, D, E, F), the index of the
            /// referenced glyph, and the matching-point indices.
            /// </summary>
            internal class GlyphComponent
            {
                /// <summary>
                /// Holds the parse-time flags kept by the constructor's mask, plus state bits at 1
                /// &lt;&lt; 16 and above that the properties below set.
                /// </summary>
                internal int Flags;
                
                internal float A;
                internal float B;
                internal float C;
                internal float D;
                internal float E;
                internal float F;

                internal ushort GlyphIndex;
                internal ushort CompoundPointIndex;
                internal ushort ComponentIndex;

                private const float K = 0.00050354004f;

                private const int FLAG_UseMatchingPoints = 1 << 16;
                internal bool UseMatchingPoints
                {
                    get { return (Flags & FLAG_UseMatchingPoints) != 0; }
                    set 
                    { 
                        if(value)
                            Flags |= FLAG_UseMatchingPoints; 
                        else
                            Flags &= ~FLAG_UseMatchingPoints; 
                    }
                }

                /// <summary>
                /// ApplyAppleScale runs only when both bits are present: the component has a scale
                /// and asks for its offset to be scaled.
                /// </summary>
                private const int FLAG_ScaleBeforeTransform = FLAG_HasScale | FLAG_ScaledComponentOffset;

                private const int FLAG_HasScale = 1 << 17;
                internal bool HasScale
                {
                    get { return (Flags & FLAG_HasScale) != 0; }
                    set 
                    { 
                        if(value)
                            Flags |= FLAG_HasScale;
                        else
                            Flags &= ~FLAG_HasScale;
                    }
                }

                /// <summary>
                /// Even if no scaling/rotating is required, apple fonts need matrix x,y values to be updated (see Apple documentation)
                /// </summary>
                internal void ApplyAppleScale()
                {
                    if ((Flags & FLAG_ScaleBeforeTransform) == FLAG_ScaleBeforeTransform)
                    {
                        float num1 = Math.Abs(A);
                        float num2 = Math.Abs(B);
                        float num3 = Math.Abs(C);
                        float num4 = Math.Abs(D);

                        float num5 = Math.Max(num1, num2);
                        if (Math.Abs(num1 - num3) < K)
                            num5 += num5;

                        float num6 = Math.Max(num3, num4);
                        if (Math.Abs(num2 - num4) < K)
                            num6 += num6;

                        E *= num5;
                        F *= num6;
                    }
                }

                private const int FLAG_HasRotation = 1 << 18;
                /// <summary>
                /// Set only for a two-by-two record, which also sets HasScale, so Translate already
                /// applies B and C for those components.
                /// </summary>
                internal bool HasRotation
                {
                    get { return (Flags & FLAG_HasRotation) != 0; }
                    set
                    {
                        if(value)
                            Flags |= FLAG_HasRotation;
                        else
                            Flags &= ~FLAG_HasRotation;
                    }
                }

                /// <summary>
                /// With a scale, a point (x, y) maps to (x*A + y*C + E, x*B + y*D + F); for
                /// example, A = D = 2 and E = 10, F = 0 turn (3, 4) into (16, 8). Without a scale,
                /// only the offset is added.
                /// </summary>
                internal void Translate(ref float x, ref float y)
                {
                    if ((Flags & FLAG_HasScale) != 0)
                    {
                        float x0 = x;

                        x = x0 * A +  y  * C + E;
                        y = x0 * B +  y  * D + F;
                    }
                    else
                    {
                        x += E;
                        y += F;
                    }
                 }

                /// <summary>
                /// Applies only the x diagonal scale and the offset, ignoring B and C. For example,
                /// A = 2 and E = 5 map x = 3 to 11.
                /// </summary>
                internal float TranslateX0(int x)
                {
                    return A * x + E;
                }

                /// <summary>
                /// Applies only the y diagonal scale and the offset, ignoring B and C. For example,
                /// D = 2 and F = 5 map y = 3 to 11.
                /// </summary>
                internal float Translate0Y(int y)
                {
                    return D * y + F;
                }

            }
        }
    }
}
