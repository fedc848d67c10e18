/*
 * Models a one-component calibrated gray color space. Read fills WhitePoint, BlackPoint and Gamma
 * from the dictionary operand, and ReadColor builds a nested Color from a content-stream operand.
 * That Color writes its single value back out and converts itself to ARGB. All decoding, for
 * single colors and for image samples, is handed to DeviceGray, so the calibration values read
 * here do not change the decoded result.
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
	/// CalGray color space.
	/// </summary>
	internal class CalGray : CIEColorSpace
	{
		/// <summary>
		/// Shared default for BlackPoint when the dictionary has no BlackPoint entry; it is also
		/// the field's initial value.
		/// </summary>
		static readonly ColorPoint c_DefBlackPoint = new ColorPoint(0f, 0f, 0f);

		public ColorPoint WhitePoint;

		const float c_DefGamma = 1f;
		
		/// <summary>
		/// One 0..1 pair for the single component. The same array is returned by every
		/// GetDefaultDecode call, so callers must not change it.
		/// </summary>
		static readonly float[] s_Decode = new float[] {0f, 1f };

		/// <summary>
		/// CalGray color. 
		/// </summary>
		public class Color : ColorBase
		{
			/// <summary>
			/// Creates a new color.
			/// </summary>
			/// <param name="colorSpace">Color space.</param>
			/// <param name="gray">Gray component.</param>
			public Color(CalGray colorSpace, float gray)
				: base(colorSpace)
			{
				this.Gray = gray;
			}

			/// <summary>
			/// Gray component.
			/// </summary>
			public readonly float Gray;

			internal override void WriteValue(PdfContentStreamWriter w)
			{
				w.Write(this.Gray);
			}

			///<inheritdoc cref="object.ToString"/>
			public override string ToString()
			{
				return string.Format("CalGray [{0}]", this.Gray);
			}

			///<inheritdoc cref="object.Equals(object)"/>
			public override bool Equals(object? obj)
			{
				Color? color = obj as Color;
				// Equal only when the gray values match exactly and both colors belong to the same
				// CalGray instance, not merely an equal one.
				return color != null
					&& this.Gray == color.Gray
					&& ReferenceEquals(this.m_ColorSpace, color.m_ColorSpace);
			}
			
			///<inheritdoc cref="object.GetHashCode"/>
			public override int GetHashCode()
			{
				// Shifts the color space hash left 8 bits and ORs in the gray scaled to 0..255 and
				// truncated; for example, gray 0.5 puts 127 in the low byte.
				return (this.m_ColorSpace.GetHashCode() << 8)
					| ((int)(this.Gray * 255f));
			}

			public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
			{
				color = System.Drawing.Color.FromArgb((int)DeviceGray.ToARGB(this.Gray, alpha));
				return true;
			}
		} // class Color

		internal override bool Read(Object? value)
		{
			// The base class check runs first, and any failure there rejects the color space
			// before the dictionary is examined.
			if(!base.Read(value))
				return false;
			
			IPdfDictHolder? dh;
			if (!TryAsDict(value, out dh))
				return false;

			// WhitePoint is required and parsing fails without it, while BlackPoint and Gamma
			// below fall back to defaults.
			if(!dh.TryGetColorPoint("WhitePoint", out this.WhitePoint))
				return false;
			
			this.BlackPoint = dh.GetColorPoint("BlackPoint", c_DefBlackPoint);
			this.Gamma = dh.GetFloat("Gamma", c_DefGamma);

			return true;
		}

		internal override ColorBase GetDefaultColor()
		{
			return new Color(this, 0f);
		}

		internal override ColorBase? ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
		{
			float a;
			// Pops one operand; when no float can be popped, the result is null instead of a
			// color.
			if (stack.TryPopFloat(out a))
			{
				return new Color(this, a);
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
			// Image samples are decoded exactly as DeviceGray would decode them, with the same
			// components and alpha.
			return DeviceGray.Instance.TryDecodeColor(colorComponents, alpha, out color);
		}

		internal override bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[]? matte, byte alpha, out uint color)
		{
			return DeviceGray.Instance.TryDecodeColor(colorComponents, decode, matte, alpha, out color);
		}

		internal override int ColorComponentCount
		{
			get { return 1; }
		}

		public override string FamilyName
		{
			get { return "CalGray"; }
		}

		public ColorPoint BlackPoint = c_DefBlackPoint;
		
		public float Gamma = c_DefGamma;
	}
}
