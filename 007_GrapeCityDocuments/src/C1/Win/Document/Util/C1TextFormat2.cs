using System.Drawing;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// The font, size and colours of a run of text in a <see cref="C1TextLayout"/>.
	/// </summary>
	internal class C1TextFormat2
	{
		public C1TextFormat2()
		{
		}

		public C1TextFormat2(C1TextFormat2 source)
		{
			Font = source.Font;
			FontSize = source.FontSize;
			ForeColor = source.ForeColor;
			BackColor = source.BackColor;
		}

		public IC1FontFaceProvider Font { get; set; }

		/// <summary>
		/// The size in points.
		/// </summary>
		public float FontSize { get; set; }

		/// <summary>
		/// The colour of the text, black unless set.
		/// </summary>
		public Color ForeColor { get; set; } = Color.Black;

		public Color BackColor { get; set; }
	}
}
