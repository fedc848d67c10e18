/*
 * Models a three-component calibrated RGB color space. Read takes the required WhitePoint plus
 * BlackPoint, Gamma and Matrix from the dictionary after the family name. When those three entries
 * are missing it falls back to black, unit gammas and the identity matrix. ReadColor turns three
 * content-stream operands into a nested Color, which writes them back in R, G, B order and
 * converts itself through DeviceRGB. Image decoding is also delegated to DeviceRGB, so the
 * calibration values are stored but do not enter the decoded result.
 */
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
    /// Encapsulates the CalRGB color space.
    /// </summary>
    internal class CalRGB : CIEColorSpace
    {
        static readonly ColorPoint c_DefGamma = new ColorPoint(1f, 1f, 1f);

        static readonly ColorPoint c_DefBlackPoint = new ColorPoint(0f, 0f, 0f);

		/// <summary>
		/// Identity matrix used when the dictionary has no Matrix entry.
		/// </summary>
		static readonly ColorMatrix c_DefMatrix = new ColorMatrix(
			 1f, 0f, 0f,
			 0f, 1f, 0f,
			 0f, 0f, 1f);

		public ColorPoint WhitePoint;

		/// <summary>
		/// Three 0..1 pairs, one per component. The same array instance is shared by every
		/// GetDefaultDecode call, so callers must not change it.
		/// </summary>
		static readonly float[] s_Decode = new float[] { 0f, 1f, 0f, 1f, 0f, 1f };

		/// <summary>
		/// CalRGB color.
		/// </summary>
		public class Color : ColorBase
		{
            /// <summary>
            /// Creates a new color.
            /// </summary>
            /// <param name="colorSpace">Color space.</param>
            /// <param name="r">R.</param>
            /// <param name="g">G.</param>
            /// <param name="b">B.</param>
            public Color(CalRGB colorSpace, float r, float g, float b )
                : base(colorSpace )
            {
                R = r;
                G = g;
                B = b;
            }

            /// <summary>
            /// R.
            /// </summary>
            public readonly float R;

            /// <summary>
            /// G.
            /// </summary>
            public readonly float G;

            /// <summary>
            /// B.
            /// </summary>
            public readonly float B;

			internal override void WriteValue(PdfContentStreamWriter w)
			{
				w.Write(this.R);
				w.Write(this.G);
				w.Write(this.B);
			}

			///<inheritdoc cref="object.ToString"/>
			public override string ToString()
            {
				return string.Format("CalRGB [{0}, {1}, {2}]", this.R, this.G, this.B);
            }

            ///<inheritdoc cref="object.Equals(object)"/>
            public override bool Equals(object? obj)
            {
                Color? color = obj as Color;
                // Colors match only when they share the same CalRGB instance and all three
                // components are exactly equal.
                return color != null
                    && ReferenceEquals(this.m_ColorSpace, color.m_ColorSpace)
                    && this.R == color.R
                    && this.G == color.G
                    && this.B == color.B;
            }

            ///<inheritdoc cref="object.GetHashCode"/>
            public override int GetHashCode()
            {
				// Scales each component to 0..255, truncates it, packs it into its own byte and
				// XORs in the color space hash; for example, (1, 0.5, 0) packs to 255<<16 | 127<<8
				// | 0.
				return ((int)(this.R * 255f) << 16
					| (int)(this.G * 255f) << 8
					| (int)(this.B * 255f))
					^ this.m_ColorSpace.GetHashCode();
			}

			public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
			{
				color = System.Drawing.Color.FromArgb((int)DeviceRGB.ToARGB(this.R, this.G, this.B, alpha));
				return true;
			}
		} // class Color

		internal override bool Read(Object? value)
		{
			if(!base.Read(value))
				return false;

			IPdfDictHolder? dh;
			if (!TryAsDict(value, out dh))
				return false;

			// A missing or unreadable WhitePoint makes the whole color space fail to read.
			if(!dh.TryGetColorPoint("WhitePoint", out this.WhitePoint))
				return false;
			
            this.BlackPoint = dh.GetColorPoint("BlackPoint", c_DefBlackPoint);
            this.Gamma = dh.GetColorPoint("Gamma", c_DefGamma);
            this.Matrix = dh.GetColorMatrix("Matrix", c_DefMatrix);
			
			return true;
		}

		internal override ColorBase GetDefaultColor()
		{
			return new Color(this, 0f, 0f, 0f);
		}

		internal override ColorBase? ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
		{
			float b, r, g;
			// Operands were pushed as R, G, B, so they pop in reverse: B first, then G, then R. If
			// any pop fails, the result is null.
			if(stack.TryPopFloat(out b)
				&& stack.TryPopFloat(out g)
				&& stack.TryPopFloat(out r))
			{
				return new Color(this, r, g, b);
			}
			else
			{
				return null;
			}
		}
		
		internal override float[] GetDefaultDecode(int bitsPerComponent)
		{
			return s_Decode;
		}

		internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
		{
			// Decoding ignores Gamma, Matrix and both points and treats the components as plain
			// DeviceRGB values.
			return DeviceRGB.Instance.TryDecodeColor(colorComponents, alpha, out color);
		}

		internal override bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[]? matte, byte alpha, out uint color)
		{
			return DeviceRGB.Instance.TryDecodeColor(colorComponents, decode, matte, alpha, out color);
		}

		public override string FamilyName
		{
			get { return "CalRGB"; }
		}
		
		internal override int ColorComponentCount
		{
			get { return 3; }
		}

		public ColorPoint BlackPoint = c_DefBlackPoint;
		
		public ColorPoint Gamma = c_DefGamma;
		
		public ColorMatrix Matrix = c_DefMatrix;
	}
	}
