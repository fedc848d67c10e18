using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// A page's transition for presentations (the Trans dictionary).
	/// </summary>
	internal class TransitionEffect : PdfIndirectSerializableObject
	{
		/// <summary>
		/// R matches the parser's default when S is absent.
		/// </summary>
		public TransitionStyle Style { get; set; } = TransitionStyle.R;

		/// <summary>
		/// The duration in seconds (D).
		/// </summary>
		public float Duration { get; set; } = 1f;

		public TransitionDimension Dimension { get; set; } = TransitionDimension.Horizontal;

		public TransitionMotionDirection MotionDirection { get; set; } = TransitionMotionDirection.Inward;

		public TransitionDirection Direction { get; set; } = TransitionDirection.LeftToRight;

		internal class Parser : PdfObjParser<TransitionEffect, IPdfDictHolder>
		{
			public static readonly Parser Instance = new Parser();

			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out TransitionEffect obj)
			{
				obj = new TransitionEffect
				{
					Style = ParseName(value.GetName("S", "R"), TransitionStyle.Unknown),
					Duration = value.GetFloat("D", 1f),
					Dimension = value.GetName("Dm", "H") == "V" ? TransitionDimension.Vertical : TransitionDimension.Horizontal,
					MotionDirection = value.GetName("M", "I") == "O" ? TransitionMotionDirection.Outward : TransitionMotionDirection.Inward,
				};
				// Di is an angle (0, 90, 180, 270, 315) or the name None.
				if (value.TryGetInt("Di", out int angle))
				{
					// A missing Di keeps LeftToRight. An angle not listed gives Unknown.
					obj.Direction = angle switch
					{
						0 => TransitionDirection.LeftToRight,
						90 => TransitionDirection.BottomToTop,
						180 => TransitionDirection.RightToLeft,
						270 => TransitionDirection.TopToBottom,
						315 => TransitionDirection.TopLeftToBottomRight,
						_ => TransitionDirection.Unknown,
					};
				}
				else if (value.GetName("Di", null) == "None")
				{
					obj.Direction = TransitionDirection.None;
				}
				return true;
			}

			private static T ParseName<T>(string name, T unknown) where T : struct
			{
				return System.Enum.TryParse(name, out T res) ? res : unknown;
			}
		}
	}
}
