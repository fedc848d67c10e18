/*
 * Renders a report field's text with C1SuperLabel into an enhanced metafile returned through img.
 * GetRenderContent takes the field size minus margins and borders in twips and converts it to
 * pixels at the resolution a metafile would record at. Outside design time it may grow or shrink
 * that size to the measured text for auto height or width. It then draws the label into a new
 * metafile and sets disposeImage, so the caller owns the image.
 */
namespace C1.Win.FlexReport.CustomFields
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using C1.Win.SuperTooltip;
    [System.ComponentModel.Description("Represents a label custom field that shows HTML text with rich formatting.")]
	public class SuperLabel : Field
	{
		#region ** fields
		/// <summary>
		/// EMF records only, no EMF+, for both the probe metafile and the rendered one.
		/// </summary>
		const EmfType c_DefEmfType = EmfType.EmfOnly;
		#endregion

		#region ** ctor
		public SuperLabel()
			: base()
		{
			PictureScale = PictureScaleEnum.Clip;
			PictureAlign = PictureAlignEnum.General;
		}
		#endregion

		#region ** C1SuperLabel
		/// <summary>
		/// Reads the resolution of the device context a metafile is made for (a metafile records at
		/// it), and checks that a metafile can be made for it. A 1×1 pixel frame is enough.
		/// </summary>
		void GetPhysicalRes(Graphics g, out float dpiX, out float dpiY)
		{
			dpiX = g.DpiX;
			dpiY = g.DpiY;
			IntPtr hdc = g.GetHdc();
			try
			{
				Rectangle frameRect = new Rectangle(Point.Empty, new Size(1, 1));
				// Throws if a metafile cannot be made for this device context; GetRenderContent
				// then falls back to the Graphics DPI.
				Metafile test = new Metafile(hdc, frameRect, MetafileFrameUnit.Pixel, c_DefEmfType);
				using (Graphics gt = Graphics.FromImage(test))
				{
					gt.PageUnit = GraphicsUnit.Pixel;
				}
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		protected override void GetRenderContent(ref string value, ref Image img, ref bool disposeImage, bool designTime)
		{
			// auto height or width
			bool isAutoHeight = (AutoHeight & AutoSizeBehavior.Up) == AutoSizeBehavior.Up && !string.IsNullOrEmpty(value);
			bool isAutoWidth = (AutoWidth & AutoSizeBehavior.Up) == AutoSizeBehavior.Up && !string.IsNullOrEmpty(value);
			// content size in twips
			double widthPnt = Width - MarginLeft - MarginRight - Border.Left.ActualWidth - Border.Right.ActualWidth;
			if (widthPnt <= 0.0 && !isAutoWidth)
				return;
			double heightPnt = Height - MarginTop - MarginBottom - Border.Top.ActualWidth - Border.Bottom.ActualWidth;
			if (heightPnt <= 0.0 && !isAutoHeight)
				return;
			// Set before rendering; each early return below leaves img as it came in.
			disposeImage = true;
			using (Bitmap test = new Bitmap(1, 1))
			{
				using (Graphics gtest = Graphics.FromImage(test))
				{
					float dpiX, dpiY;
					try
					{
						GetPhysicalRes(gtest, out dpiX, out dpiY);
					}
					catch
					{
						dpiX = gtest.DpiX;
						dpiY = gtest.DpiY;
					}
					// Twips to pixels at 1440 twips per inch: a 2880-twip width at 96 dpi gives
					// 2880 / 1440 * 96 = 192 pixels.
					Size sz = new Size((int)Math.Round(widthPnt / 1440.0 * dpiX), (int)Math.Round(heightPnt / 1440.0 * dpiY));
					if ((sz.Width <= 0 && !isAutoWidth) || (sz.Height <= 0 && !isAutoHeight))
						return;
					using (C1.Win.SuperTooltip.C1SuperLabel superLabel = new C1.Win.SuperTooltip.C1SuperLabel())
					{
						Rectangle frameRect = new Rectangle(Point.Empty, sz);
						// init
						superLabel.Text = value;
						superLabel.Font = Font.Font;
						superLabel.BackColor = Color.Transparent;
						superLabel.ForeColor = ForeColor;
						superLabel.Width = frameRect.Width;
						superLabel.Height = frameRect.Height;
						superLabel.RightToLeft = (ActualRightToLeft) ? RightToLeft.Yes : RightToLeft.No;

						// auto height or width
						if (!designTime && (AutoHeight != AutoSizeBehavior.None || AutoWidth != AutoSizeBehavior.None))
						{
							// With a fixed width the text is measured at that width and only the
							// height may change; otherwise the width-less Measure overload is used
							// and both height and width may change.
							if (AutoWidth == AutoSizeBehavior.None)
							{
								Size test1 = superLabel.Measure(frameRect.Width);
								// Up lets the frame grow to fit and Down lets it shrink: a
								// 40-pixel frame with text measuring 55 becomes 55 only if Up is
								// set.
								if (((AutoHeight & AutoSizeBehavior.Up) != 0 && test1.Height > frameRect.Height) ||
									((AutoHeight & AutoSizeBehavior.Down) != 0 && test1.Height < frameRect.Height))
									superLabel.Height = frameRect.Height = test1.Height;
							}
							else
							{
								Size test1 = superLabel.Measure();
								if (((AutoHeight & AutoSizeBehavior.Up) != 0 && test1.Height > frameRect.Height) ||
									((AutoHeight & AutoSizeBehavior.Down) != 0 && test1.Height < frameRect.Height))
									superLabel.Height = frameRect.Height = test1.Height;
								if (((AutoWidth & AutoSizeBehavior.Up) != 0 && test1.Width > frameRect.Width) ||
									((AutoWidth & AutoSizeBehavior.Down) != 0 && test1.Width < frameRect.Width))
									superLabel.Width = frameRect.Width = test1.Width;
							}
						}

						// make metafile
						IntPtr hdc = gtest.GetHdc();
						try
						{
							Metafile mf = new Metafile(hdc, frameRect, MetafileFrameUnit.Pixel, c_DefEmfType);
							using (Graphics gr = Graphics.FromImage(mf))
							{
								gr.PageUnit = GraphicsUnit.Pixel;
								superLabel.DrawToGraphics(gr, frameRect);
							}
							img = mf;
						}
						finally
						{
							// The HDC must be released before gtest is used again or disposed.
							gtest.ReleaseHdc(hdc);
						}
					}
				}
			}
		}
		#endregion 
	}
}
