using System.Drawing;
using C1.Util.DX;
using C1.Util.DX.Direct2D;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// The caption strip of a band: the section's name over the content's width.
	/// </summary>
	public class BandCaption
	{
		public void Draw(DeviceContext dc, IRenderResourcesProvider irrp, Band band, bool selected)
		{
			var designer = (C1FlexReportDesigner)irrp;
			var rect = new RectF(designer.ContentRect.Width, band.CaptionHeight);
			using (var brush = new SolidColorBrush(selected ? irrp.Theme.SelectedBandCaptionColor : irrp.Theme.BandCaptionColor))
				dc.FillRectangle(rect, brush);
			using (var text = new SolidBrush(irrp.Theme.BandCaptionTextColor))
				dc.Graphics.DrawString(band.SubSection.Owner.Section.Name, irrp.CaptionFont, text, 2f, 1f);
		}
	}
}
