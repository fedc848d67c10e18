/*
 * Paints PDF form fields, images and annotation lines onto a C1Graphics surface. The field methods
 * follow one pattern: fill the background, find the inner rectangle inside any border, lay out
 * text through one of the InitTextLayout overloads, draw it, then draw the border last so it sits
 * on top, in red for required fields where a colour is passed. Most of them reuse the surface's
 * shared g.TextLayout, resetting and refilling it on each call. DrawPdfLine draws line endings
 * through LineEndingRenderer subclasses chosen by style; filled endings add their outlines to a
 * shared clip path, which then keeps the line stroke out of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using Color = System.Drawing.Color;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Util
{
	static class GcGraphicsExt
	{
		/// <summary>
		/// Has the same value as the literal 8 that the methods below substitute for a font size of
		/// zero or less.
		/// </summary>
		internal const float c_DefFontSize = 8;

		/// <summary>
		/// Used whenever a text format arrives without a font.
		/// </summary>
		internal static readonly IC1FontFaceProvider c_DefFont = StandardFonts.Helvetica;

		internal static PathEx CreatePath(C1Graphics g)
		{
			return g.CreatePath();
		}

		/// <summary>
		/// Sets up a single-line layout from separate font, size and colour values. A size of zero
		/// or less turns on automatic fitting only when allowZeroFontSize is true and both maxWidth
		/// and maxHeight are given; otherwise it falls back to 8. Example: fontSize 0 with
		/// maxHeight null gives a fixed 8-point layout.
		/// </summary>
		internal static void InitTextLayout(C1TextLayout textLayout, float? maxWidth, float? maxHeight, IC1FontFaceProvider font, float fontSize, Color foreColor, string text, bool allowZeroFontSize, AlignHorzEnum textAlignment, AlignVertEnum paragraphAlignment)
		{
			textLayout.Reset();
			textLayout.WordWrap = false;
			textLayout.MaxWidth = maxWidth;
			textLayout.MaxHeight = maxHeight;
			C1TextFormat2 tf = new C1TextFormat2();
			tf.Font = font ?? c_DefFont;
			tf.ForeColor = foreColor.ToC1Color();
			if (fontSize <= 0 && allowZeroFontSize && maxWidth.HasValue && maxHeight.HasValue)
			{
				// Unlike the other overload, this one sets an explicit size of 1 before switching
				// to AutoFontSize.
				tf.FontSize = 1;
				textLayout.TextFitMode = TextFitMode.AutoFontSize;
			}
			else
			{
				tf.FontSize = fontSize;
				if (tf.FontSize <= 0)
				{
					tf.FontSize = 8;
				}

				textLayout.TextFitMode = TextFitMode.None;
			}

			textLayout.TextAlign = textAlignment;
			textLayout.LinesAlign = paragraphAlignment;
			textLayout.AddText(text, tf);
			// Measuring here lets callers read Width and Height right after the call, as
			// DrawPushButton does before placing its caption.
			textLayout.MeasureLayout();
		}

		/// <summary>
		/// Makes the same fit-or-fallback decision as the overload above, but starts from a whole
		/// text format and allows word wrap. The format is copied first, so the default font and
		/// the fallback size of 8 go into the copy and the caller's format is not changed here. In
		/// auto-fit mode the copy keeps its non-positive size as given.
		/// </summary>
		internal static void InitTextLayout(C1TextLayout textLayout, float? maxWidth, float? maxHeight, C1TextFormat2 tf, string text, bool allowZeroFontSize, AlignHorzEnum textAlignment, AlignVertEnum paragraphAlignment, bool wordWrap = false)
		{
			textLayout.Reset();
			textLayout.WordWrap = wordWrap;
			C1TextFormat2 text2 = new C1TextFormat2(tf);
			if (text2.Font == null)
			{
				text2.Font = c_DefFont;
			}

			textLayout.MaxWidth = maxWidth;
			textLayout.MaxHeight = maxHeight;
			if (text2.FontSize <= 0 && allowZeroFontSize && maxWidth.HasValue && maxHeight.HasValue)
			{
				textLayout.TextFitMode = TextFitMode.AutoFontSize;
			}
			else
			{
				textLayout.TextFitMode = TextFitMode.None;
				if (text2.FontSize <= 0)
				{
					text2.FontSize = 8;
				}
			}

			textLayout.TextAlign = textAlignment;
			textLayout.LinesAlign = paragraphAlignment;
			textLayout.AddText(text, text2);
			textLayout.MeasureLayout();
		}

		/// <summary>
		/// Maps a form field's justification to horizontal alignment; left-justified and any other
		/// value give Near.
		/// </summary>
		internal static AlignHorzEnum GetTextAlignment(VariableTextJustification justification)
		{
			switch (justification)
			{
				case VariableTextJustification.Centered:
					return AlignHorzEnum.Center;
				case VariableTextJustification.RightJustified:
					return AlignHorzEnum.Far;
				default:
					return AlignHorzEnum.Near;
			}
		}

		/// <summary>
		/// Draws wrapped, top-aligned text in bounds; a non-positive size in tf turns on automatic
		/// fitting because both box dimensions are passed.
		/// </summary>
		internal static void DrawText(this C1Graphics g, string text, RectangleF bounds, VariableTextJustification justification, C1TextFormat2 tf)
		{
			C1TextLayout layout = g.TextLayout;
			AlignHorzEnum textAlignment = GetTextAlignment(justification);
			InitTextLayout(layout, bounds.Width, bounds.Height, tf, text, true, textAlignment, AlignVertEnum.Top, true);
			g.DrawTextLayout(layout, bounds.Location);
		}

		/// <summary>
		/// Forwards to Page.Draw so a page can be painted in the same extension-call style as the
		/// field methods.
		/// </summary>
		public static void DrawPdfPage(this C1Graphics g, Page page, RectangleF bounds, bool drawAnnotations = true, bool drawFormFields = true, RenderingCache renderingCache = null, bool print = false, bool ignoreErrors = true)
		{
			page.Draw(g, bounds, drawAnnotations, drawFormFields, renderingCache, print, ignoreErrors);
		}

		/// <summary>
		/// Draws a check box or, when the mark is "●", a round box: the fill and the border take
		/// the circle shape in that case. The mark glyph is drawn only when value is true, centred
		/// in the area inside the border, with ZapfDingbats as the font when none is given. A
		/// fontSize of zero or less fits the glyph to that area.
		/// </summary>
		public static void DrawCheckBox(this C1Graphics g, RectangleF bounds, bool value, IC1FontFaceProvider font, float fontSize, Color foreColor, Color backColor, Border border, string checkMark = null)
		{
			if (string.IsNullOrEmpty(checkMark))
			{
				checkMark = "✓";
			}

			if (checkMark == "●")
			{
				g.FillEllipse(bounds, backColor);
			}
			else
			{
				g.FillRectangle(bounds, backColor);
			}

			if (value)
			{
				// The inner rectangle keeps the glyph inside the border line.
				RectangleF rectangleF = ((border != null) ? border.GetInnerRect(g, bounds) : bounds);
				if (font == null)
				{
					font = StandardFonts.ZapfDingbats;
				}

				C1TextLayout layout = g.TextLayout;
				InitTextLayout(layout, rectangleF.Width, rectangleF.Height, font, fontSize, foreColor, checkMark, true, AlignHorzEnum.Center, AlignVertEnum.Center);
				g.DrawTextLayout(layout, rectangleF.Location);
			}

			// The border is drawn after the glyph so it stays on top.
			if (border != null)
			{
				if (checkMark == "●")
				{
					border.DrawCircle(g, bounds);
				}
				else
				{
					border.Draw(g, bounds);
				}
			}
		}

		/// <summary>
		/// Draws a closed combo box showing only its current text, left-aligned and vertically
		/// centred. This overload builds its own layout with CreateTextLayout instead of using the
		/// shared g.TextLayout.
		/// </summary>
		public static void DrawComboBox(this C1Graphics g, RectangleF bounds, string fieldText, C1TextFormat2 textFormat, Color backColor, Border border, bool required)
		{
			g.FillRectangle(bounds, backColor);
			if (!string.IsNullOrEmpty(fieldText))
			{
				RectangleF rectangle = border?.GetInnerRect(g, bounds) ?? bounds;
				C1TextLayout c1TextLayout = g.CreateTextLayout();
				InitTextLayout(c1TextLayout, rectangle.Width, rectangle.Height, textFormat, fieldText, true, AlignHorzEnum.Near, AlignVertEnum.Center);
				g.DrawTextLayout(c1TextLayout, rectangle.Location);
			}

			// Required fields get a red border colour; otherwise no colour is passed to
			// Border.Draw.
			border?.Draw(g, bounds, required ? Color.Red : ((Color?)null));
		}

		/// <summary>
		/// Resolves the selected item's text; an empty list or an index outside 0..Count-1 leaves
		/// text null, so only the background and border are drawn. Example: three items and
		/// selectedIndex 3 give no text.
		/// </summary>
		public static void DrawComboBox(this C1Graphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int selectedIndex, C1TextFormat2 textFormat, Color backColor, Border border, bool required)
		{
			string text = null;
			if (items != null && items.Count > 0)
			{
				if (selectedIndex >= 0 && selectedIndex < items.Count)
				{
					text = items[selectedIndex].Text;
				}
				else
				{
					text = null;
				}
			}

			g.DrawComboBox(bounds, text, textFormat, backColor, border, required);
		}

		/// <summary>
		/// Draws a comb field: the inner width is split into maxLen equal cells and each character
		/// is laid out alone, centred in its own cell. Example: inner width 100 and maxLen 10 give
		/// 10-unit cells. Characters past maxLen are not drawn.
		/// </summary>
		public static void DrawCombTextBox(this C1Graphics g, RectangleF bounds, string text, int maxLen, C1TextFormat2 textFormat, Color backColor, Border border, VariableTextJustification justification, bool required)
		{
			g.FillRectangle(bounds, backColor);
			RectangleF rectangleF = ((border != null) ? border.GetInnerRect(g, bounds) : bounds);
			float num = rectangleF.Width / (float)maxLen;
			if (!string.IsNullOrEmpty(text))
			{
				C1TextLayout textLayout = g.TextLayout;
				textLayout.Reset();
				textLayout.WordWrap = false;
				C1TextFormat2 text2 = new C1TextFormat2(textFormat);
				if (text2.Font == null)
				{
					text2.Font = c_DefFont;
				}

				textLayout.LinesAlign = AlignVertEnum.Center;
				textLayout.TextAlign = AlignHorzEnum.Center;
				// Auto fit is decided from the caller's format; the copy carries the same size at
				// this point.
				if (textFormat.FontSize <= 0f)
				{
					textLayout.TextFitMode = TextFitMode.AutoFontSize;
				}
				else
				{
					textLayout.TextFitMode = TextFitMode.None;
				}

				textLayout.MaxWidth = num;
				textLayout.MaxHeight = rectangleF.Height;
				float num2 = rectangleF.X;
				// Justification shifts the first cell only when the text is shorter than the comb.
				// With maxLen 10 and "abc", right-justified starts 7 cells in (x + 70); centred
				// computes (10 - 3) / 2 in integers, giving 3, so it starts at x + 30.
				if (maxLen > text.Length)
				{
					switch (justification)
					{
						case VariableTextJustification.Centered:
							num2 += num * ((maxLen - text.Length) / 2);
							break;
						case VariableTextJustification.RightJustified:
							num2 += num * (float)(maxLen - text.Length);
							break;
					}
				}

				for (int i = 0; i < maxLen && i < text.Length; i++)
				{
					// Each character gets its own layout pass so it is measured and centred within
					// one cell width.
					textLayout.Clear();
					textLayout.AddText(new string(text[i], 1), text2);
					textLayout.MeasureLayout();
					g.DrawTextLayout(textLayout, new PointF(num2, rectangleF.Y));
					num2 += num;
				}
			}

			// Dividers: maxLen - 1 right-side lines at the cell boundaries, then the full border.
			// With 10 cells of 10 units they fall at x + 10, 20, up to 90. They span the full
			// height of bounds, not of the inner rectangle.
			if (border != null)
			{
				Color? borderColor = (required ? Color.Red : ((Color?)null));
				float num3 = rectangleF.X + num;
				for (int j = 0; j < maxLen - 1; j++)
				{
					border.DrawRightSide(g, num3, bounds.Y, bounds.Height, borderColor);
					num3 += num;
				}

				border.Draw(g, bounds, borderColor);
			}
		}

		/// <summary>
		/// Draws a list box from topIndex downward, one row per item, highlighting rows whose index
		/// appears in si. topIndex is clamped to 0..Count-1, so a negative value starts at the
		/// first item and a value past the end shows only the last item.
		/// </summary>
		public static void DrawListBox(this C1Graphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int[] si, int topIndex, C1TextFormat2 textFormat, Color backColor, Border border, bool required)
		{
			g.FillRectangle(bounds, backColor);
			if (items != null && items.Count > 0)
			{
				RectangleF rectangleF = ((border != null) ? border.GetInnerRect(g, bounds) : bounds);
				C1TextLayout textLayout = g.TextLayout;
				textLayout.Reset();
				textLayout.WordWrap = false;
				C1TextFormat2 text = new C1TextFormat2(textFormat);
				if (text.Font == null)
				{
					text.Font = c_DefFont;
				}

				if (text.FontSize <= 0f)
				{
					text.FontSize = 8f;
				}

				textLayout.LinesAlign = AlignVertEnum.Center;
				textLayout.TextAlign = AlignHorzEnum.Near;
				textLayout.MaxWidth = rectangleF.Width;
				// No height limit: each row is measured at its natural height, and rows are
				// stacked by adding those heights.
				textLayout.MaxHeight = null;
				float num = rectangleF.Y;
				for (int i = Math.Min(items.Count - 1, Math.Max(0, topIndex)); i < items.Count; i++)
				{
					ChoiceFieldItem choiceFieldItem = items[i];
					bool flag = si != null && si.Contains(i);
					textLayout.Clear();
					// An empty item becomes a space so its row still gets a line height.
					textLayout.AddText(string.IsNullOrEmpty(choiceFieldItem.Text) ? " " : choiceFieldItem.Text, text);
					textLayout.MeasureLayout();
					float height = (float)textLayout.Height;
					if (flag)
					{
						// Selected rows get a fixed highlight band across the full inner width,
						// drawn before the text so the text lies on top.
						g.FillRectangle(new RectangleF(rectangleF.X, num, rectangleF.Width, height), Color.FromArgb(153, 193, 218));
					}

					// The one-unit shift keeps the text off the left edge of the band.
					g.DrawTextLayout(textLayout, new PointF(rectangleF.X + 1f, num));
					num += height;
				}
			}

			border?.Draw(g, bounds, required ? Color.Red : ((Color?)null));
		}

		/// <summary>
		/// Draws a push button with a caption, an image or both. The branches are tried in order:
		/// no image or CaptionOnly draws just the centred caption; ImageOnly or an empty caption
		/// draws just the image; CaptionOverlaid draws the image and then the caption over it; any
		/// other relation places the caption at one edge and gives the image the remaining space.
		/// </summary>
		public static void DrawPushButton(this C1Graphics g, RectangleF bounds, string caption, object image, C1TextFormat2 tf, Color backColor, ImageScale imageScale, CaptionImageRelation captionImageRelation, Border border)
		{
			g.FillRectangle(bounds, backColor);
			RectangleF rectangleF = ((border != null) ? border.GetInnerRect(g, bounds) : bounds);
			// The image uses the full bounds when no scale is given or the scale ignores the
			// border; otherwise it uses the inner rectangle.
			RectangleF imageRect = ((imageScale == null || imageScale.IgnoreBorder) ? bounds : rectangleF);
			if (captionImageRelation == CaptionImageRelation.CaptionOnly || image == null)
			{
				if (!string.IsNullOrEmpty(caption))
				{
					C1TextLayout textLayout = g.TextLayout;
					InitTextLayout(textLayout, rectangleF.Width, rectangleF.Height, tf, caption, true, AlignHorzEnum.Center, AlignVertEnum.Center);
					g.DrawTextLayout(textLayout, rectangleF.Location);
				}
			}
			else if (captionImageRelation == CaptionImageRelation.ImageOnly || string.IsNullOrEmpty(caption))
			{
				if (image != null)
				{
					DoDrawImage();
				}
			}
			else if (captionImageRelation == CaptionImageRelation.CaptionOverlaid)
			{
				DoDrawImage();
				C1TextLayout textLayout2 = g.TextLayout;
				InitTextLayout(textLayout2, rectangleF.Width, rectangleF.Height, tf, caption, true, AlignHorzEnum.Center, AlignVertEnum.Center);
				g.DrawTextLayout(textLayout2, rectangleF.Location);
			}
			else
			{
				C1TextLayout textLayout3 = g.TextLayout;
				// Measured with no width or height limit and without auto fit, so Width and Height
				// are the caption's natural size, used for placement.
				InitTextLayout(textLayout3, null, null, tf, caption, false, AlignHorzEnum.Near, AlignVertEnum.Top);
				float width = (float)textLayout3.Width;
				float height = (float)textLayout3.Height;
				RectangleF layoutRect = new RectangleF(0f, 0f, width, height);
				switch (captionImageRelation)
				{
					// Each case puts the caption 2 units in from one edge, centred on the other
					// axis, and trims the image area to the side away from it. Example,
					// CaptionAboveIcon: bounds from Y 0 to 50 with a 2-unit border and a caption
					// 10 high put the caption at Y 4 to 14; the image height becomes 50 - 14 = 36,
					// starting at Y 14.
					case CaptionImageRelation.CaptionAboveIcon:
						layoutRect.Y = rectangleF.Y + 2f;
						layoutRect.X = rectangleF.X + (rectangleF.Width - width) / 2f;
						imageRect.Height -= layoutRect.Bottom - imageRect.Y;
						imageRect.Y = layoutRect.Bottom;
						break;
					case CaptionImageRelation.CaptionAtLeft:
						layoutRect.Y = rectangleF.Y + (rectangleF.Height - height) / 2f;
						layoutRect.X = rectangleF.X + 2f;
						imageRect.Width -= layoutRect.Right - imageRect.X;
						imageRect.X = layoutRect.Right;
						break;
					// The image keeps its X and ends where the caption begins.
					case CaptionImageRelation.CaptionAtRight:
						layoutRect.Y = rectangleF.Y + (rectangleF.Height - height) / 2f;
						layoutRect.X = rectangleF.Right - 2f - width;
						imageRect.Width = layoutRect.Left - imageRect.X;
						break;
					// The image keeps its Y and ends at the caption's top.
					case CaptionImageRelation.CaptionBelowIcon:
						layoutRect.Y = rectangleF.Bottom - 2f - height;
						layoutRect.X = rectangleF.X + (rectangleF.Width - width) / 2f;
						imageRect.Height = layoutRect.Top - imageRect.Y;
						break;
				}

				// Image first, so the caption is drawn over it where they overlap.
				DoDrawImage();
				g.DrawTextLayout(textLayout3, layoutRect.Location);
			}

			border?.Draw(g, bounds);
			// Local function reading image, imageRect and imageScale from the enclosing call, so
			// the imageRect changes made by the switch are seen here.
			void DoDrawImage()
			{
				// No scale given draws the image as the default scale does: scaled to fit, in
				// proportion, centred.
				g.DrawImage(image, imageRect, imageScale ?? ImageScale.Default);
			}
		}

		/// <summary>
		/// Draws a GcBitmap or a FormXObject inside bounds according to imageScale; any other
		/// object, or bounds with no width or height, draws nothing. It sizes the picture, centres
		/// it on a point given by Position, then shifts it back inside bounds.
		/// </summary>
		public static void DrawImage(this C1Graphics g, object image, RectangleF bounds, ImageScale imageScale)
		{
			if (bounds.Width <= 0f || bounds.Height <= 0f)
			{
				return;
			}

			GcBitmap gcBitmap = image as GcBitmap;
			FormXObject formXObject = null;
			SizeF imageSize;
			if (gcBitmap != null)
			{
				imageSize = g.GetImageSize(gcBitmap);
			}
			else
			{
				formXObject = image as FormXObject;
				if (formXObject == null)
				{
					return;
				}

				// Form bounds are in points, 72 per inch, so they are scaled to the surface
				// resolution; at 144 a 100-point-wide form counts as 200 wide.
				imageSize = new SizeF(formXObject.Bounds.Width * (g.Resolution / 72f), formXObject.Bounds.Height * (g.Resolution / 72f));
			}

			// Separate horizontal and vertical factors: Always scales every time, Smaller only
			// enlarges a dimension that is smaller than bounds, and Bigger only shrinks one that
			// is larger; otherwise the factor stays 1.
			float num = 1f;
			if (imageScale.Mode == ImageScaleMode.Always || (imageSize.Width < bounds.Width && imageScale.Mode == ImageScaleMode.Smaller) || (imageSize.Width > bounds.Width && imageScale.Mode == ImageScaleMode.Bigger))
			{
				num = bounds.Width / imageSize.Width;
			}

			float num2 = 1f;
			if (imageScale.Mode == ImageScaleMode.Always || (imageSize.Height < bounds.Height && imageScale.Mode == ImageScaleMode.Smaller) || (imageSize.Height > bounds.Height && imageScale.Mode == ImageScaleMode.Bigger))
			{
				num2 = bounds.Height / imageSize.Height;
			}

			SizeF size;
			// Proportional uses the smaller factor on both axes. Example: a 200×100 image in
			// 100×100 bounds with Always gives factors 0.5 and 1, so 0.5 is used and the result is
			// 100×50.
			if (imageScale.Proportional)
			{
				float num3 = Math.Min(num, num2);
				size = new SizeF(imageSize.Width * num3, imageSize.Height * num3);
			}
			else
			{
				size = new SizeF(imageSize.Width * num, imageSize.Height * num2);
			}

			// Position is a fraction of bounds, with X measured from the left and Y from the
			// bottom, so (0.5, 0.5) centres the image.
			PointF pointF = new PointF(bounds.X + imageScale.Position.X * bounds.Width, bounds.Bottom - imageScale.Position.Y * bounds.Height);
			RectangleF rectangleF = new RectangleF(pointF.X - size.Width / 2f, pointF.Y - size.Height / 2f, size.Width, size.Height);
			// These shifts move an overhanging image back inside bounds; when it is larger than
			// bounds, the later top and left checks win, so it lines up with the top-left corner.
			if (rectangleF.Bottom > bounds.Bottom)
			{
				rectangleF.Offset(0f, bounds.Bottom - rectangleF.Bottom);
			}

			if (rectangleF.Top < bounds.Top)
			{
				rectangleF.Offset(0f, bounds.Top - rectangleF.Top);
			}

			if (rectangleF.Right > bounds.Right)
			{
				rectangleF.Offset(bounds.Right - rectangleF.Right, 0f);
			}

			if (rectangleF.Left < bounds.Left)
			{
				rectangleF.Offset(bounds.Left - rectangleF.Left, 0f);
			}

			if (gcBitmap != null)
			{
				g.DrawImage(gcBitmap, rectangleF, bounds, ImageAlign.StretchImage, 1f);
				return;
			}

			if (formXObject != null)
			{
				// Maps form space onto the target rectangle with a vertical flip: x scales by the
				// width ratio, y by the negative height ratio, and the y offset is rectangleF.Y
				// plus the form height times the height ratio, which is rectangleF.Height, so form
				// y 0 lands on the rectangle's bottom.
				Matrix3x2 transformMatrix = new Matrix3x2(rectangleF.Width / formXObject.Bounds.Width, 0f, 0f, (0f - rectangleF.Height) / formXObject.Bounds.Height, rectangleF.X, rectangleF.Y + formXObject.Bounds.Height * rectangleF.Height / formXObject.Bounds.Height);
				formXObject.Draw(g, new RectangleF(0f, 0f, formXObject.Bounds.Width, formXObject.Bounds.Height), transformMatrix, null, null, true);
			}
		}

		/// <summary>
		/// Draws the placeholder for an empty signature field: the localised ClickToSign text,
		/// centred in bounds inset by 3 units on every side. A non-positive size in tf fits the
		/// text to that area.
		/// </summary>
		public static void DrawUnsignedSignature(this C1Graphics g, RectangleF bounds, C1TextFormat2 tf, Color backColor, Border border)
		{
			g.FillRectangle(bounds, backColor);
			RectangleF rectangle = bounds;
			rectangle.Inflate(-3f, -3f);
			C1TextLayout textLayout = g.TextLayout;
			InitTextLayout(textLayout, rectangle.Width, rectangle.Height, tf.Font, tf.FontSize, tf.ForeColor.FromC1Color(), Strings.ClickToSign, true, AlignHorzEnum.Center, AlignVertEnum.Center);
			g.DrawTextLayout(textLayout, rectangle.Location);
			border?.Draw(g, bounds);
		}

		/// <summary>
		/// Multi-line text wraps from the top at a fixed size, with a non-positive size becoming 8;
		/// single-line text is centred vertically, and a non-positive size turns on automatic
		/// fitting.
		/// </summary>
		public static void DrawTextBox(this C1Graphics g, RectangleF bounds, string text, bool multiLine, C1TextFormat2 textFormat, Color backColor, Border border, VariableTextJustification justification, bool required)
		{
			g.FillRectangle(bounds, backColor);
			if (!string.IsNullOrEmpty(text))
			{
				RectangleF rectangleF = ((border != null) ? border.GetInnerRect(g, bounds) : bounds);
				AlignHorzEnum textAlignment = GetTextAlignment(justification);
				C1TextLayout textLayout = g.TextLayout;
				if (multiLine)
				{
					InitTextLayout(textLayout, rectangleF.Width, rectangleF.Height, textFormat, text, false, textAlignment, AlignVertEnum.Top, true);
				}
				else
				{
					InitTextLayout(textLayout, rectangleF.Width, rectangleF.Height, textFormat, text, true, textAlignment, AlignVertEnum.Center);
				}

				g.DrawTextLayout(textLayout, rectangleF.Location);
			}

			border?.Draw(g, bounds, required ? Color.Red : ((Color?)null));
		}

		/// <summary>
		/// Fills the background, draws the plain text of the rich value, then draws the border.
		/// </summary>
		internal static void DrawRichTextBox(this C1Graphics g, RectangleF bounds, string richText, string styleString, Color backColor, Border border, bool required)
		{
			g.FillRectangle(bounds, backColor);
			g.DrawRichText(bounds, richText, styleString);
			border?.Draw(g, bounds, required ? Color.Red : ((Color?)null));
		}

		/// <summary>
		/// Strips the markup with PdfUtil.GetPlainText and draws what remains in black,
		/// left-aligned and wrapped; font size 0 makes DrawText fit it to bounds. Empty plain text
		/// draws nothing.
		/// </summary>
		internal static void DrawRichText(this C1Graphics g, RectangleF bounds, string richText, string styleString)
		{
			string plainText = PdfUtil.GetPlainText(richText);
			if (string.IsNullOrEmpty(plainText))
			{
				return;
			}

			C1TextFormat2 tf = new C1TextFormat2
			{
				Font = FieldWriter.c_DefFont,
				FontSize = 0f,
				ForeColor = Color.Black.ToC1Color()
			};
			g.DrawText(plainText, bounds, VariableTextJustification.LeftJustified, tf);
		}

		/// <summary>
		/// Draws a polyline annotation with optional endings. points needs at least two entries:
		/// the start ending is drawn at points[0] facing points[1], and the end ending at the last
		/// point facing the one before it. Endings are drawn before the line.
		/// </summary>
		public static void DrawPdfLine(this C1Graphics g, PointF[] points, float lineWidth, Color lineColor, float[] lineDashPattern, LineEndingStyle lineStartStyle, LineEndingStyle lineEndStyle, Color lineEndingsFillColor)
		{
			PathEx path = null;
			Drawing.Pen pen = new Drawing.Pen(lineColor, lineWidth)
			{
				DashPattern = lineDashPattern
			};
			LineEndingRenderer renderer = LineEndingRenderer.GetRenderer(lineStartStyle);
			renderer?.Draw(g, points[0], points[1], pen, lineStartStyle, lineEndingsFillColor, ref path);
			renderer = LineEndingRenderer.GetRenderer(lineEndStyle);
			renderer?.Draw(g, points[points.Length - 1], points[points.Length - 2], pen, lineEndStyle, lineEndingsFillColor, ref path);
			IClipRegion clipRegion = null;
			// Filled endings have added their outlines to path. The rectangle around all points,
			// grown by the ending size plus two line widths, is added to the same path with
			// alternate fill, so the clip is that rectangle minus the ending shapes, and the line
			// stroke drawn next does not paint over filled endings.
			if (path != null)
			{
				RectangleF enclosingRectangle = PdfUtil.GetEnclosingRectangle(points);
				float num = LineEndingRenderer.GetFigureSize(lineWidth) + lineWidth * 2f;
				enclosingRectangle.Inflate(num, num);
				path.AddRect(enclosingRectangle, FigureEnd.Closed);
				path.SetFillMode(FillMode.Alternate);
				path.Close();
				clipRegion = g.CreateClipRegion(path);
				g.PushClip(clipRegion);
			}

			using (PathEx pathEx = CreatePath(g))
			{
				pathEx.BeginFigure(points[0]);
				for (int i = 1; i < points.Length; i++)
				{
					pathEx.AddLine(points[i]);
				}

				pathEx.EndFigure(FigureEnd.Open);
				g.DrawPath(pathEx, pen);
			}

			// Both the clip and the ending path exist only when a filled ending was drawn; the
			// clip is popped before they are disposed.
			if (clipRegion != null)
			{
				g.PopClip(clipRegion);
				clipRegion.Dispose();
				path.Dispose();
			}
		}

		/// <summary>
		/// Base for the ending styles; each subclass draws its shape at start and uses end only for
		/// direction. A filled shape appends its outline to clipPath, creating the path on first
		/// use.
		/// </summary>
		internal abstract class LineEndingRenderer
		{
			public const float c_ArrowOffset = 1f;

			/// <summary>
			/// Half-angle of the arrow heads, 30 degrees; the renderers pass the same value as a
			/// literal.
			/// </summary>
			public const float c_ArrowAngle = MathF.PI / 6f;

			public const float c_SlashAngle = 1.134464f;

			/// <summary>
			/// One shared renderer instance per listed style; any other style has no renderer.
			/// </summary>
			private static Dictionary<LineEndingStyle, LineEndingRenderer> s_Renderers = new Dictionary<LineEndingStyle, LineEndingRenderer>
			{
				{
					LineEndingStyle.Circle,
					new CircleRenderer()
				},
				{
					LineEndingStyle.Square,
					new SquareRenderer()
				},
				{
					LineEndingStyle.Diamond,
					new DiamondRenderer()
				},
				{
					LineEndingStyle.OpenArrow,
					new OpenArrowRenderer()
				},
				{
					LineEndingStyle.ROpenArrow,
					new ROpenArrowRenderer()
				},
				{
					LineEndingStyle.ClosedArrow,
					new ClosedArrowRenderer()
				},
				{
					LineEndingStyle.RClosedArrow,
					new RClosedArrowRenderer()
				},
				{
					LineEndingStyle.Butt,
					new ButtRenderer()
				},
				{
					LineEndingStyle.Slash,
					new SlashRenderer()
				}
			};

			public abstract void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath);

			/// <summary>
			/// Moves point toward secondPoint by offset along the line between them, using a unit
			/// vector formed by dividing the difference by their distance.
			/// </summary>
			public static PointF OffsetPoint(PointF point, PointF secondPoint, float offset)
			{
				float num = secondPoint.X - point.X;
				float num2 = secondPoint.Y - point.Y;
				float num3 = MathF.Sqrt(num * num + num2 * num2);
				return new PointF(point.X + offset * num / num3, point.Y + offset * num2 / num3);
			}

			/// <summary>
			/// Arrow whose tip pt2 sits one line width in from lineStart toward lineEnd, with pt1
			/// and pt3 figureSize away from the tip at arrowAngle on either side of the line
			/// direction, so the arms reach back along the line.
			/// </summary>
			public static void GetArrowPoints(PointF lineStart, PointF lineEnd, float lineWidth, float arrowAngle, out PointF pt1, out PointF pt2, out PointF pt3)
			{
				pt2 = OffsetPoint(lineStart, lineEnd, 1f * lineWidth);
				float x = MathF.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);
				float figureSize = GetFigureSize(lineWidth);
				Matrix3x2 transform = Matrix3x2.CreateRotation(arrowAngle + x);
				pt1 = transform.Transform(figureSize, 0f);
				pt1.X += pt2.X;
				pt1.Y += pt2.Y;
				transform = Matrix3x2.CreateRotation(0f - arrowAngle + x);
				pt3 = transform.Transform(figureSize, 0f);
				pt3.X += pt2.X;
				pt3.Y += pt2.Y;
			}

			/// <summary>
			/// Reversed arrow: the tip is lineStart itself, and the arms are turned by π so they
			/// open away from the line.
			/// </summary>
			public static void GetRArrowPoints(PointF lineStart, PointF lineEnd, float lineWidth, float arrowAngle, out PointF pt1, out PointF pt2, out PointF pt3)
			{
				pt2 = lineStart;
				float x = MathF.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);
				float figureSize = GetFigureSize(lineWidth);
				Matrix3x2 transform = Matrix3x2.CreateRotation(MathF.PI - arrowAngle + x);
				pt1 = transform.Transform(figureSize, 0f);
				pt1.X += pt2.X;
				pt1.Y += pt2.Y;
				transform = Matrix3x2.CreateRotation(MathF.PI + arrowAngle + x);
				pt3 = transform.Transform(figureSize, 0f);
				pt3.X += pt2.X;
				pt3.Y += pt2.Y;
			}

			/// <summary>
			/// Ending size grows with line width, with a smaller factor above 1: width 1 gives 9 /
			/// 1.25 = 7.2, and width 2 gives 9 × 2 / 1.5 = 12.
			/// </summary>
			public static float GetFigureSize(float lineWidth)
			{
				if (lineWidth > 1f)
				{
					return 9f * lineWidth / 1.5f;
				}

				return 9f * lineWidth / 1.25f;
			}

			/// <summary>
			/// Returns null for a style without a renderer, which callers skip with ?.
			/// </summary>
			public static LineEndingRenderer GetRenderer(LineEndingStyle style)
			{
				if (!s_Renderers.TryGetValue(style, out var value))
				{
					value = null;
				}

				return value;
			}
		}

		/// <summary>
		/// Circle of diameter figureSize centred on the line end; the fill is drawn first and the
		/// outline last.
		/// </summary>
		private class CircleRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				float figureSize = GetFigureSize(pen.Width);
				RectangleF rectangleF = new RectangleF(start.X - figureSize / 2f, start.Y - figureSize / 2f, figureSize, figureSize);
				if (fillColor.IsVisible())
				{
					g.FillEllipse(rectangleF, fillColor);
					clipPath = clipPath ?? CreatePath(g);
					// The clip shape is grown by half the pen width on each side so it covers the
					// outline's stroke as well.
					clipPath.AddEllipse(RectangleF.Inflate(rectangleF, pen.Width / 2f, pen.Width / 2f), FigureEnd.Closed);
				}

				g.DrawEllipse(rectangleF, pen);
			}
		}

		/// <summary>
		/// Square of side figureSize centred on the line end, filled and clipped the same way as
		/// the circle.
		/// </summary>
		private class SquareRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				float figureSize = GetFigureSize(pen.Width);
				RectangleF rectangleF = new RectangleF(start.X - figureSize / 2f, start.Y - figureSize / 2f, figureSize, figureSize);
				if (fillColor.IsVisible())
				{
					g.FillRectangle(rectangleF, fillColor);
					clipPath = clipPath ?? CreatePath(g);
					clipPath.AddRect(RectangleF.Inflate(rectangleF, pen.Width / 2f, pen.Width / 2f), FigureEnd.Closed);
				}

				g.DrawRectangle(rectangleF, pen);
			}
		}

		/// <summary>
		/// Diamond with corners figureSize / 2 above, right of, below and left of the line end.
		/// Unlike the circle and square, its clip outline is not grown by the pen width.
		/// </summary>
		private class DiamondRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				float figureSize = GetFigureSize(pen.Width);
				new RectangleF(start.X - figureSize / 2f, start.Y - figureSize / 2f, figureSize, figureSize);
				using (PathEx pathEx = CreatePath(g))
				{
					pathEx.BeginFigure(new PointF(start.X, start.Y - figureSize / 2f));
					pathEx.AddLine(new PointF(start.X + figureSize / 2f, start.Y));
					pathEx.AddLine(new PointF(start.X, start.Y + figureSize / 2f));
					pathEx.AddLine(new PointF(start.X - figureSize / 2f, start.Y));
					pathEx.EndFigure(FigureEnd.Closed);
					pathEx.Close();
					if (fillColor.IsVisible())
					{
						g.FillPath(pathEx, fillColor);
						clipPath = clipPath ?? CreatePath(g);
						clipPath.BeginFigure(new PointF(start.X, start.Y - figureSize / 2f));
						clipPath.AddLine(new PointF(start.X + figureSize / 2f, start.Y));
						clipPath.AddLine(new PointF(start.X, start.Y + figureSize / 2f));
						clipPath.AddLine(new PointF(start.X - figureSize / 2f, start.Y));
						clipPath.EndFigure(FigureEnd.Closed);
					}

					g.DrawPath(pathEx, pen);
				}
			}
		}

		/// <summary>
		/// Two arms meeting at the tip, left open and never filled, so clipPath is untouched.
		/// </summary>
		private class OpenArrowRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				GetArrowPoints(start, end, pen.Width, MathF.PI / 6f, out var pt, out var pt2, out var pt3);
				using PathEx pathEx = CreatePath(g);
				pathEx.BeginFigure(pt);
				pathEx.AddLine(pt2);
				pathEx.AddLine(pt3);
				pathEx.EndFigure(FigureEnd.Open);
				pathEx.Close();
				g.DrawPath(pathEx, pen);
			}
		}

		private class ROpenArrowRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				GetRArrowPoints(start, end, pen.Width, MathF.PI / 6f, out var pt, out var pt2, out var pt3);
				using PathEx pathEx = CreatePath(g);
				pathEx.BeginFigure(pt);
				pathEx.AddLine(pt2);
				pathEx.AddLine(pt3);
				pathEx.EndFigure(FigureEnd.Open);
				pathEx.Close();
				g.DrawPath(pathEx, pen);
			}
		}

		/// <summary>
		/// Same three points as the open arrow, but closed into a triangle and filled when
		/// fillColor is visible.
		/// </summary>
		private class ClosedArrowRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				GetArrowPoints(start, end, pen.Width, MathF.PI / 6f, out var pt, out var pt2, out var pt3);
				using PathEx pathEx = CreatePath(g);
				pathEx.BeginFigure(pt);
				pathEx.AddLine(pt2);
				pathEx.AddLine(pt3);
				pathEx.EndFigure(FigureEnd.Closed);
				pathEx.Close();
				if (fillColor.IsVisible())
				{
					g.FillPath(pathEx, fillColor);
					clipPath = clipPath ?? CreatePath(g);
					clipPath.BeginFigure(pt);
					clipPath.AddLine(pt2);
					clipPath.AddLine(pt3);
					clipPath.EndFigure(FigureEnd.Closed);
				}

				g.DrawPath(pathEx, pen);
			}
		}

		/// <summary>
		/// Triangle built from the reversed arrow points, with its tip at the line end.
		/// </summary>
		private class RClosedArrowRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				GetRArrowPoints(start, end, pen.Width, MathF.PI / 6f, out var pt, out var pt2, out var pt3);
				using PathEx pathEx = CreatePath(g);
				pathEx.BeginFigure(pt);
				pathEx.AddLine(pt2);
				pathEx.AddLine(pt3);
				pathEx.EndFigure(FigureEnd.Closed);
				pathEx.Close();
				if (fillColor.IsVisible())
				{
					g.FillPath(pathEx, fillColor);
					clipPath = clipPath ?? CreatePath(g);
					clipPath.BeginFigure(pt);
					clipPath.AddLine(pt2);
					clipPath.AddLine(pt3);
					clipPath.EndFigure(FigureEnd.Closed);
				}

				g.DrawPath(pathEx, pen);
			}
		}

		/// <summary>
		/// Bar across the line end: two points figureSize away along each perpendicular, so the bar
		/// is 2 × figureSize long.
		/// </summary>
		private class ButtRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				float x = MathF.Atan2(end.Y - start.Y, end.X - start.X);
				float figureSize = GetFigureSize(pen.Width);
				PointF pointF = Matrix3x2.CreateRotation(MathF.PI / 2f + x).Transform(figureSize, 0f);
				pointF.X += start.X;
				pointF.Y += start.Y;
				PointF pointF2 = Matrix3x2.CreateRotation(-MathF.PI / 2f + x).Transform(figureSize, 0f);
				pointF2.X += start.X;
				pointF2.Y += start.Y;
				g.DrawLine(pointF, pointF2, pen);
			}
		}

		/// <summary>
		/// Slanted bar through the line end; the two rotation angles differ by π, so the points lie
		/// opposite each other and the bar is centred on start with length 2 × figureSize.
		/// </summary>
		private class SlashRenderer : LineEndingRenderer
		{
			public override void Draw(C1Graphics g, PointF start, PointF end, Drawing.Pen pen, LineEndingStyle style, Color fillColor, ref PathEx clipPath)
			{
				float x = MathF.Atan2(end.Y - start.Y, end.X - start.X);
				float figureSize = GetFigureSize(pen.Width);
				PointF pointF = Matrix3x2.CreateRotation(-1.134464f + x).Transform(figureSize, 0f);
				pointF.X += start.X;
				pointF.Y += start.Y;
				PointF pointF2 = Matrix3x2.CreateRotation(2.0071287f + x).Transform(figureSize, 0f);
				pointF2.X += start.X;
				pointF2.Y += start.Y;
				g.DrawLine(pointF, pointF2, pen);
			}
		}
	}
}
