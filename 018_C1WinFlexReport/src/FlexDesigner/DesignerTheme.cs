using System.Drawing;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// The colours of the report designer.
	/// </summary>
	public class DesignerTheme
	{
		public DesignerTheme()
		{
			// Four-argument colours carry alpha first, so they are translucent fills over content;
			// 40 of 255 lets a brick show through its highlight.
			BandCaptionColor = Color.FromArgb(230, 230, 230);
			SelectedBandCaptionColor = Color.FromArgb(190, 210, 240);
			BandCaptionTextColor = Color.Black;
			BandCaptionUnderMouseFill = Color.FromArgb(60, 120, 170, 230);
			InvisibleBandVeilColor = Color.FromArgb(80, 128, 128, 128);
			RightPageEdgeColor = Color.Red;
			BrickUnderMouseFillColor = Color.FromArgb(40, 0, 120, 215);
			BrickUnderMouseBorderColor = Color.FromArgb(0, 120, 215);
			BandUnderMouseBottomColor = Color.FromArgb(0, 120, 215);
			BrickBorderColor = Color.Silver;
			SelectedBrickBorderColor = Color.Blue;
		}

		public Color BandCaptionColor { get; set; }
		public Color SelectedBandCaptionColor { get; set; }
		public Color BandCaptionTextColor { get; set; }
		public Color BandCaptionUnderMouseFill { get; set; }
		public Color InvisibleBandVeilColor { get; set; }
		public Color RightPageEdgeColor { get; set; }
		public Color BrickUnderMouseFillColor { get; set; }
		public Color BrickUnderMouseBorderColor { get; set; }
		public Color BandUnderMouseBottomColor { get; set; }
		public Color BrickBorderColor { get; set; }
		public Color SelectedBrickBorderColor { get; set; }
	}
}
