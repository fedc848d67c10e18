/*
 * Models an ICC-profile color space whose component count and alternate space come from a parsed
 * profile stream. Read requires a reference to that stream and stores the parsed ICCProfile, and
 * the other members read Profile.N or Profile.Alternate. Colors from content-stream operands and
 * from image samples are decoded by the profile's Alternate space. When the profile has none, a
 * device space is picked from the component count, so the profile data itself takes no part in the
 * conversion. With no profile, decoding logs a warning and fails, while GetDefaultDecode and
 * ColorComponentCount throw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;

using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
	/// <summary>
	/// Encapsulates the ICCBased color space.
	/// </summary>
	internal class ICCBased : CIEColorSpace
	{
		/// <summary>
		/// Indexed by component count: 1 maps to DeviceGray, 3 to DeviceRGB and 4 to DeviceCMYK,
		/// while 0 and 2 have no default and give null.
		/// </summary>
		static readonly ColorSpace?[] s_DefaultColorSpaces = new ColorSpace?[] {
			null, DeviceGray.Instance, null,  DeviceRGB.Instance, DeviceCMYK.Instance };

		/// <summary>
		/// Color object.
		/// </summary>
		public class Color : ColorBase
		{
			/// <summary>
			/// Creates a new color.
			/// </summary>
			/// <param name="colorSpace">ICCBased color space.</param>
			/// <param name="components">Color components.</param>
			public Color(ICCBased colorSpace, float[] components)
				: base(colorSpace)
			{
				this.Components = components;
			}

			/// <summary>
			/// Color components.
			/// </summary>
			public readonly float[] Components;

			internal override void WriteValue(PdfContentStreamWriter w)
			{
				for(int i = 0;i < this.Components.Length;i++)
					w.Write(this.Components[i]);
			}

			///<inheritdoc cref="object.ToString"/>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder("ICCBased [");
				sb.Append(this.Components[0].ToString());
				for (int i = 1; i < this.Components.Length; i++)
				{
					sb.Append(", ");
					sb.Append(this.Components[i].ToString());
				}
				sb.Append("]");
				return sb.ToString();
			}

			///<inheritdoc cref="object.Equals(object)"/>
			public override bool Equals(object? obj)
			{
				var c =  obj as Color;
				return c != null
					&& ReferenceEquals(this.m_ColorSpace, c.m_ColorSpace)
					&& GrapeCity.Documents.Common.Util.AreListsEqual(this.Components, c.Components);
			}
			
			///<inheritdoc cref="object.GetHashCode"/>
			public override int GetHashCode()
			{
				// Starts from the color space hash and folds in each component with a multiplier
				// of 31, so component order affects the result.
				int hash = this.m_ColorSpace.GetHashCode();
				for (int i = 0; i < this.Components.Length; i++)
					hash = hash * 31 + this.Components[i].GetHashCode();
				return hash;
			}

			public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
			{
				// Scales each float to an 8-bit integer with a decode step of 1/255, so the sample
				// path recovers nearly the same value: 0.5 rounds to 128, which decodes as
				// 128/255, about 0.502.
				int n = this.Components.Length;
				int[] colorComponents = new int[n];
				ColorComponentDecode[] decode = new ColorComponentDecode[n];
				for (int i = 0; i < n; i++)
				{
					colorComponents[i] = (int)Math.Round(this.Components[i] * 255);
					decode[i] = new ColorComponentDecode(0f, 1f / 255f);
				}
				// Dispatches to the owning ICCBased space, which forwards to its alternate. On
				// that method's early failures c is 0, so the color becomes transparent black and
				// false is returned.
				bool ret = this.ColorSpace.TryDecodeColor(colorComponents, decode, null, alpha, out uint c);
				color = System.Drawing.Color.FromArgb((int)c);
				return ret;
			}
		} // class Color

		/// <summary>
		/// Decoded ICC profile.
		/// </summary>
		public ICCProfile? Profile;

		internal override bool Read(Object? value)
		{
			if (!base.Read(value))
				return false;					

			var sr = value as PdfRef;
			// Only an indirect reference is accepted, because the profile lives in a stream; a
			// direct object makes Read fail.
			if (sr == null)
				return false;

			this.Profile = ICCProfile.Parser.Instance.Parse<ICCProfile>(sr.Parser, sr);
			// Success depends on the profile parsing, and a null profile makes Read return false.
			return this.Profile != null;
		}

		internal override ColorBase GetDefaultColor()
		{
			return new Color(this, new float[this.Profile.N]);
		}

		internal override ColorBase? ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
		{
			// The stack must hold exactly N operands, no more and no fewer, or no color is built.
			if(stack.Count != this.Profile.N)
				return null;

			float[] components = new float[this.Profile.N];
			// Pops from the last component down, so the first operand pushed ends up at index 0.
			for(int i = this.Profile.N - 1;i >= 0; i--)
			{
				float val;
				if (!stack.TryPopFloat(out val))
					return null;
				components[i] = val;
			}
			return new Color(this, components);
		}

		internal override float[] GetDefaultDecode(int bitsPerComponent)
		{
			if (this.Profile == null)
				throw new Exception(Strings.ImageDecoder_ICCBasedColorProfileNotSpecified);

			float[]? range = this.Profile.Range;
			if (range == null || range.Length == 0)
			{
				// When the profile has no Range, one 0..1 pair is built per component; for
				// example, N = 3 gives {0, 1, 0, 1, 0, 1}.
				range = new float[this.Profile.N * 2];
				for(int i = 0;i < range.Length; i+= 2)
				{
					range[i] = 0f;
					range[i + 1] = 1f;
				}

			}
			return range;
		}

		internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
		{
			color = 0;
			if (this.Profile == null)
			{
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_ICCBasedColorProfileNotSpecified));
				return false;
			}
			var alt = this.Profile.Alternate;
			if (alt == null)
			{
				// Without an Alternate, the component count picks a device space. For example, N =
				// 4 falls back to DeviceCMYK, while N = 2 finds none and fails after logging a
				// warning.
				alt = GetDefaultColorSpace(this.Profile.N);
				if (alt == null)
				{
					PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_ICCBasedColorProfileNotSpecified));
					return false;
				}
			}
			return alt.TryDecodeColor(colorComponents, alpha, out color);
		}

		internal override bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[]? matte, byte alpha, out uint color)
		{
			color = 0;			
			if (this.Profile == null)
			{
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,Strings.ImageDecoder_ICCBasedColorProfileNotSpecified));
				return false;
			}
			var alt = this.Profile.Alternate;
			if (alt == null)
			{
				alt = GetDefaultColorSpace(this.Profile.N);
				if (alt == null)
				{
					PdfDocument.ParserLog?.AddItem( new LogEntry(LogEntrySeverity.Warning, Strings.ImageDecoder_ICCBasedColorProfileNotSpecified));
					return false;
				}
			}
			return alt.TryDecodeColor(colorComponents, decode, matte, alpha, out color);
		}
		
		private static ColorSpace? GetDefaultColorSpace(int componentCount)
		{
			// Counts outside the table, negatives included, give null instead of an index error.
			if (componentCount < 0 || componentCount >= s_DefaultColorSpaces.Length)
				return null;
			return s_DefaultColorSpaces[componentCount];
		}

		public override string FamilyName
		{
			get { return "ICCBased"; }
		}

		internal override int ColorComponentCount
		{
			get
			{
				if(this.Profile == null)
					throw new Exception(Strings.ImageDecoder_ICCBasedColorProfileNotSpecified);
				return this.Profile.N;
			}
		}
	}
}
