/*
 * Defines a recognized text run: shared attributes, per-glyph items with advance widths, and the
 * abstract token that holds glyph items with an unrotated origin and its rotated-frame
 * counterpart. Sizes come from summing item DimensionR values, and page quadrilaterals come from
 * rotating offsets around Position through the owner's layer. Clone calls CreateSame to keep the
 * horizontal or vertical subclass, then AssignFrom to copy the fields.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;

namespace GrapeCity.Documents.Pdf.Recognition
{
	// Целиком порождена цепочкой токенов, формирующих первоначальный набор однонаправленного наклонного текста
	internal class TextAttrs
	{
		public Font Font;
		public float FontSizeX;
		public float FontSizeY;
		public TextRenderingMode RenderingMode;
		public ColorSpace.ColorBase StrokeColor;
		public ColorSpace.ColorBase NonStrokeColor;
	}

	internal class TextTokenItem
	{
		public float DimensionR;
		public Font.CharInfo CharInfo;

		public TextTokenItem Clone()
		{
			return new TextTokenItem()
			{
				DimensionR   = this.DimensionR,
				CharInfo = this.CharInfo
			};
		}
	}

	// Базовый класс тестового токена
	internal abstract class TextToken : List<TextTokenItem>
	{
		/// <summary>
		/// Must resolve to a layer before GetBounds or GetItemBounds is called, since GetPoint
		/// reads that layer's Cos and Sin.
		/// </summary>
		public ITextTokenOwner Owner;
		public int OperatorIndex;
		public TextAttrs Attrs;
		
		public PointF Position;
		public PointF PositionR; // повернутая версия Position

		/// <summary>
		/// Distances from the baseline at PositionR.Y to the top and bottom edges; GetBoundsR spans
		/// from Y minus ToTopEdgeR to Y plus ToBottomEdgeR.
		/// </summary>
		public float ToTopEdgeR;
		public float ToBottomEdgeR;

		private PointF GetPoint(float x, float y)
		{
			return GrapeCity.Documents.Common.Util.RotatePoint(x, y, Owner.TextLayer.Cos, Owner.TextLayer.Sin, Position.X, Position.Y);
		}

		public abstract TextToken CreateSame();

		public bool Vertical => Attrs.Font.Vertical;

		public string GetText()
		{
			StringBuilder text = new StringBuilder(Count);
			foreach  (TextTokenItem tok in this)
			{
				text.Append(tok.CharInfo.Text);
			}
			return text.ToString();
		}

		public override string ToString()
		{
			return GetText();
		}

		public float GetRightR()
		{
			return PositionR.X + GetSizeR();
		}

		public float GetSizeR()
		{
			float res = 0;
			for (int i=0; i<Count; i++)
			{
				res += this[i].DimensionR;
			}
			return res;
		}

		/// <summary>
		/// Sums count items starting at startIndex; dimensions 3, 4 and 5 with arguments (1, 2)
		/// give 9, and a count of 0 gives 0.
		/// </summary>
		public float GetSizeR(int startIndex, int count)
		{
			float res = 0;
			for (int i=startIndex; i < startIndex + count; i++)
			{
				res += this[i].DimensionR;
			}
			return res;
		}

		public RectangleF GetBoundsR()
		{
			return new RectangleF(
				PositionR.X,
				PositionR.Y - ToTopEdgeR,
				GetSizeR(),
				ToTopEdgeR + ToBottomEdgeR
			);
		}

		public Quadrilateral GetBounds()
		{
			float width = GetSizeR();
			return new Quadrilateral(
				GetPoint(0, ToBottomEdgeR),
				GetPoint(0, -ToTopEdgeR),
				GetPoint(width, -ToTopEdgeR),
				GetPoint(width, ToBottomEdgeR)
			);
		}

		public Quadrilateral GetItemBounds(int index)
		{
			// The item's left offset is the total width of all items before it.
			float offset = GetSizeR(0, index);
			return new Quadrilateral(
				GetPoint(offset, ToBottomEdgeR),
				GetPoint(offset, -ToTopEdgeR),
				GetPoint(offset + this[index].DimensionR, -ToTopEdgeR),
				GetPoint(offset + this[index].DimensionR, ToBottomEdgeR)
			);
		}

		public virtual void AssignFrom(TextToken source)
		{
			this.Owner = source.Owner;
			this.OperatorIndex = source.OperatorIndex;
			// Attrs is shared by reference with the source, while the items are cloned one by one.
			this.Attrs = source.Attrs;
			this.Position = source.Position;
			this.PositionR = source.PositionR;
			this.ToTopEdgeR = source.ToTopEdgeR;
			this.ToBottomEdgeR = source.ToBottomEdgeR;
			foreach (TextTokenItem ti in source)
			{
				this.Add(ti.Clone());
			}
		}

		public TextToken Clone()
		{
			TextToken dest = CreateSame();
			dest.AssignFrom(this);
			return dest;
		}
	}

	internal class HorzTextToken: TextToken
	{
		public override TextToken CreateSame()
		{
			return new HorzTextToken();
		}
	}

	internal class VertTextToken: TextToken
	{
		public override TextToken CreateSame()
		{
			return new VertTextToken();
		}
	}
}
