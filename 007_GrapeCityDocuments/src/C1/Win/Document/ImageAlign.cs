namespace C1.Win.Document
{
	/// <summary>
	/// How an image is placed in its rectangle.
	/// </summary>
	public class ImageAlign : IImageAlign
	{
		/// <summary>
		/// Stretched to fill the rectangle, the aspect ratio not kept.
		/// </summary>
		public static readonly ImageAlign StretchImage = new ImageAlign { StretchHorz = true, StretchVert = true };

		public ImageAlignHorzEnum AlignHorz { get; set; }

		public ImageAlignVertEnum AlignVert { get; set; }

		public bool StretchHorz { get; set; }

		public bool StretchVert { get; set; }

		public bool KeepAspectRatio { get; set; }

		public bool TileHorz { get; set; }

		public bool TileVert { get; set; }

		public bool BestFit { get; set; }
	}
}
