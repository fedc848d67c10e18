/*
 * Implements a graphics-state parameter set that stores only stroke alpha, non-stroke alpha and
 * the soft mask, keeping them in the shared Values struct held in Data. Every other property reads
 * as null or default, and setting it throws NotSupportedException. The two alpha properties are
 * kept as bytes: a float in 0..1 is scaled to 0..255 and rounded on write, then divided by 255 on
 * read. Two instances can be compared by comparing their Data values.
 */
using System;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class GraphicsStateParamsLite : GraphicsStateParams
	{
		/// <summary>
		/// Public struct field, so the property setters below change it in place. Copying Data
		/// elsewhere takes a snapshot that later writes will not update.
		/// </summary>
		public Values Data;
		public GraphicsStateParamsLite()
		{
		}

		public override float? LineWidth
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override LineCapStyle? LineCapStyle
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override LineJoinStyle? LineJoinStyle
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override float? MiterLimit
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override PdfDashPattern LineDashPattern
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override RenderingIntent? RenderingIntent
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override bool? ApplyOverprint
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override bool? ApplyNonStrokeOverprint
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override int? OverprintMode
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override FontDef Font
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override Function BlackGenerationFunction
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override Function UndercolorRemovalFunction
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override FunctionArray TransferFunction
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override float? FlatnessTolerance
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override float? SmoothnessTolerance
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override bool? AutomaticStrokeAdjustment
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override BlendMode? BlendMode
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override float? StrokeAlpha
		{
			// A stored 128 reads back as 128 / 255 ≈ 0.502, not exactly 0.5. Null stays null.
			get => Data.StrokeAlpha == null ? default : Data.StrokeAlpha / 255f;
			set
			{
				if (value != null)
				{
					// Math.Round uses round-half-to-even, so 0.5 gives 127.5, which rounds to 128.
					// The input is expected to lie in 0..1 so the result fits a byte.
					Data.StrokeAlpha = (byte)Math.Round(value.Value * 255);
				}
				else
				{
					Data.StrokeAlpha = null;
				}
			}
		}
		public override float? NonstrokeAlpha
		{
			get => Data.NonstrokeAlpha == null ? default : Data.NonstrokeAlpha / 255f;
			set
			{
				if (value != null)
				{
					Data.NonstrokeAlpha = (byte)Math.Round(value.Value * 255);
				}
				else
				{
					Data.NonstrokeAlpha = null;
				}
			}
		}
		public override bool? AlphaIsShape
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override bool? TextKnockout
		{
			get => default;
			set => throw new NotSupportedException();
		}
		public override SoftMaskBase SoftMask
		{
			get => Data.SoftMask;
			set => Data.SoftMask = value;
		}

		/// <summary>
		/// Value bundle for the three supported parameters. The explicit IEquatable compares all
		/// three fields, and compares the soft mask by reference.
		/// </summary>
		public struct Values : IEquatable<Values>
		{
			public byte? StrokeAlpha;
			public byte? NonstrokeAlpha;
			public SoftMaskBase SoftMask;

			bool IEquatable<Values>.Equals(Values other)
			{
				return this.StrokeAlpha == other.StrokeAlpha &&
					this.NonstrokeAlpha == other.NonstrokeAlpha &&
					this.SoftMask == other.SoftMask;
			}
		}
	}
}
