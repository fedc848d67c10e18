using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
	/// <summary>
	/// Encapsulates the Lab color space.
	/// </summary>
	internal class Lab : CIEColorSpace
	{
		static readonly ColorPoint c_DefBlackPoint = new ColorPoint(0f, 0f, 0f);

		/// <summary>
		/// Default a* then b* limits, each -100..100, used when the dictionary has no Range array.
		/// </summary>
		static readonly float[] c_DefRange = new float[] {-100f, 100f, -100f, 100f };

		public ColorPoint WhitePoint;

		/// <summary>
		/// Lab color. 
		/// </summary>
		public class Color : ColorBase
		{
			/// <summary>
			/// Creates a new color.
			/// </summary>
			/// <param name="colorSpace">Color space.</param>
			/// <param name="b">B.</param>
			/// <param name="a">A.</param>
			/// <param name="l">L.</param>
			public Color(Lab colorSpace, float l, float a, float b)
				: base(colorSpace)
			{
				this.L = l;
				this.A = a;
				this.B = b;
			}

			/// <summary>
			/// B.
			/// </summary>
			public readonly float B;

			/// <summary>
			/// A.
			/// </summary>
			public readonly float A;

			/// <summary>
			/// L.
			/// </summary>
			public readonly float L;

			internal override void WriteValue(PdfContentStreamWriter w)
			{
				w.Write(this.L);
				w.Write(this.A);
				w.Write(this.B);
			}

			///<inheritdoc cref="object.ToString"/>
			public override string ToString()
			{
				return string.Format("Lab [{0}, {1}, {2}]", this.L, this.A, this.B);
			}

			///<inheritdoc cref="object.Equals(object)"/>
			public override bool Equals(object? obj)
			{
				Color? c = obj as Color;
				return c != null
					&& ReferenceEquals(this.m_ColorSpace, c.m_ColorSpace)
					&& this.L == c.L
					&& this.A == c.A
					&& this.B == c.B;
			}
			
			///<inheritdoc cref="object.GetHashCode"/>
			public override int GetHashCode()
			{
				// Truncates components to int without scaling before packing them, so values such
				// as 50.2 and 50.7 share a hash.
				return (((int)this.L << 16)
					| ((int)this.A << 8)
					| ((int)this.B))
					^ this.m_ColorSpace.GetHashCode();
			}
		} // class Color

		internal override bool Read(Object? value)
		{			
			if(!base.Read(value))
				return false;

			IPdfDictHolder? dh;
			if (!TryAsDict(value, out dh))
				return false;

			if(!dh.TryGetColorPoint("WhitePoint", out this.WhitePoint))
				return false;
			
            this.BlackPoint = dh.GetColorPoint("BlackPoint", c_DefBlackPoint);
			// An absent Range falls back to the shared default; length and ordering are checked
			// later in TryDecodeColor.
			if(!dh.TryGetFloatArray("Range", out this.Range, false))
				this.Range = c_DefRange;

			return true;
		}

		internal override ColorBase GetDefaultColor()
		{
			return new Color(this, 0f, 0f, 0f);
		}

		internal override ColorBase? ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
		{
			float b, a, l;
			if (stack.TryPopFloat(out b)
				&& stack.TryPopFloat(out a)
				&& stack.TryPopFloat(out l))
			{
				return new Color(this, l, a, b);
			}
			else
			{
				return null;
			}
		}
		
		internal override float[] GetDefaultDecode(int bitsPerComponent)
		{
			// L always spans 0..100, and the a and b spans come from Range, which gives {0, 100,
			// -100, 100, -100, 100} by default.
			return new float[] { 0, 100, Range[0], Range[1], Range[2], Range[3] };
		}

		internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
		{
            // Inverse of the L*a*b* companding function: the cube at or above 6/29, otherwise the
            // linear segment with slope 3·(6/29)² = 108/841, offset by 4/29.
            static float fn_g(float x)
			{
				float result;
				if (x >= 6f / 29f)
				{
					result = x * x * x;
				}
				else
				{
					result = 108f / 841f * (x - 4f / 29f);
				}
				return result;
			}

			//Step 1. Decode
			if (WhitePoint.X < 0 || WhitePoint.Z < 0 || WhitePoint.Y != 1)
			{
				// The white point must have Y exactly 1 and non-negative X and Z; otherwise the
				// color is rejected with output 0.
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ColorSpace_LabInvalidWhitePoint));
				color = 0;
				return false;
			}
            ColorPoint bp = this.BlackPoint;
			// A negative black point only logs a warning, and decoding continues because the black
			// point is not used below.
			if (bp.X < 0 || bp.Y < 0 || bp.Z < 0)
			{
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ColorSpace_LabInvalidBlackPoint));
			}

			float aMin, aMax, bMin, bMax;
			
			// A Range that is missing, not four values long or has a min above its max is replaced
			// by -100..100 for both a and b, and a warning is logged.
			if (this.Range == null || this.Range.Length != 4 || this.Range[0] > this.Range[1] || this.Range[2] > this.Range[3])
			{
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ColorSpace_LabInvalidRange));
				aMin = -100f;
				aMax = 100f;
				bMin = -100f;
				bMax = 100f;
			}
			else
			{
				aMin = this.Range[0];
				aMax = this.Range[1];
				bMin = this.Range[2];
				bMax = this.Range[3];
			}

			float L = colorComponents[0];
			float a = colorComponents[1];
			float b = colorComponents[2];

			// Clamps a and b into their limits; with the default limits, a = 150 becomes 100.
			a = a > aMax ? aMax : (a < aMin ? aMin : a);
			b = b > bMax ? bMax : (b < bMin ? bMin : b);

			//Step 2 CIE 1931 L*a*b*
			float fY = (L + 16f) / 116f;
			// Example: L = 50 and a = b = 0 give fY = fX = fZ = 66/116 ≈ 0.569, which is above
			// 6/29, so Y = 0.569³ ≈ 0.184 times WhitePoint.Y.
			float fX = fY + a / 500;
			float fZ = fY - b / 200;

			float X = WhitePoint.X * fn_g(fX);
			float Y = WhitePoint.Y * fn_g(fY);
            float Z = WhitePoint.Z * fn_g(fZ);

			float R, G, B;
			// The white point's Z picks the matrix: Z below 1 uses the first coefficient set,
			// otherwise the second.
			if (WhitePoint.Z < 1)
			{
				R = X * 3.1339f + Y * -1.617f + Z * -0.4906f;
				G = X * -0.9785f + Y * 1.916f + Z * 0.0333f;
				B = X * 0.072f + Y * -0.229f + Z * 1.4057f;
			}
			else
			{
				R = X * 3.2406f + Y * -1.5372f + Z * -0.4986f;
				G = X * -0.9689f + Y * 1.8758f + Z * 0.0415f;
				B = X * 0.0557f + Y * -0.204f + Z * 1.057f;
			}

			// The square root stands in for the display gamma curve. A negative channel is taken
			// as zero before the root.
			color = DeviceRGB.ToARGB(
				(float)Math.Sqrt(Math.Max(0f, R)),
				(float)Math.Sqrt(Math.Max(0f, G)),
				(float)Math.Sqrt(Math.Max(0f, B)),
				alpha);
			return true;
		}
		
		public override string FamilyName
		{
			get { return "Lab"; }
		}
		
		internal override int ColorComponentCount
		{
			get { return 3; }
		}
		
		public ColorPoint BlackPoint = c_DefBlackPoint;

		public float[] Range = c_DefRange;
	}
}
