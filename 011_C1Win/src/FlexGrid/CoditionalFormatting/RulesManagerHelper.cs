/*
 * Lets conditional formatting rules read a grid, and paints a cell with the style a rule produced.
 * On the data side it lists named scrollable columns, reads a cell value by column name and
 * decides whether a cell may be formatted. RenderStyle drives the render side from an owner-draw
 * event. It draws background, border, histogram, icon and content in that order, and each step
 * works on the rectangle the previous one left. Any part the rule style leaves unset falls back to
 * the grid's own DrawCell. Text is drawn either with TextRenderer or with GDI+ and a StringFormat,
 * chosen per string. Every method reads the GridModel given to the constructor and its view's
 * right-to-left setting.
 */
using C1.Win.CoditionalFormatting;
using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using C1.Win.FlexGrid.CellFilter;
using System.Windows.Forms;


namespace C1.Win.FlexGrid.CoditionalFormatting
{
    /// <summary>
    /// Keeps no state besides the grid and no method changes it, so calls do not depend on each
    /// other's order.
    /// </summary>
    internal class RulesManagerHelper
    {
        /// <summary>
        /// Set once in the constructor. Only GetFieldNames checks it for null; the other methods
        /// expect a non-null grid with a view.
        /// </summary>
        GridModel _grid;

        public RulesManagerHelper(GridModel grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Collects the Name of each non-fixed column, in column order, and skips null or empty
        /// names, so the list can be shorter than the scrollable column count. With no grid it
        /// returns null rather than an empty list. Example: Fixed = 1 and columns named "Id", "A",
        /// "", "B" give ["A", "B"].
        /// </summary>
        public IEnumerable<string> GetFieldNames()
        {
            if (_grid == null)
                return null;

            // Fixed is the count of leading fixed columns, so it is also the index of the first
            // scrollable column.
            int index = _grid._cols.Fixed;
            List<string> items = new List<string>();
            for (int i = index; i < _grid._cols.Count; i++)
            {
                string name = _grid._cols[i].Name;
                if (!string.IsNullOrEmpty(name))
                    items.Add(name);
            }
            return items;
        }

        public object GetValue(int row, string col)
        {
            // Matches the column by name; an unknown name gives a negative index and a null
            // result.
            int index = _grid._cols.IndexOf(col);
            if (index < 0)
                return null;

            // Fixed cells yield null, so rules never see their content. The row index is not
            // checked here, so callers must pass a valid one.
            if (_grid.IsCellFixed(row, index))
                return null;
            else
                return _grid.GetData(row, index);
        }

        /// <summary>
        /// A cell may take formatting only when its row index is within the grid, the cell is not
        /// fixed, and its row is neither a footer nor has IsNode set. The range check comes first,
        /// so the row lookup below stays in bounds.
        /// </summary>
        public bool IsAllowFormatting(int row, int col)
        {
            if (row < 0 || row >= _grid._rows.Count)
                return false;

            Row r = _grid._rows[row];
            return !_grid.IsCellFixed(row, col) && !r.IsFooter && !r.IsNode;
        }

        #region Render

        /// <summary>
        /// Reports how many pixels of width the rule's icon would take inside contentRect, using
        /// the same GetImageRect sizing as DrawIcon, so a caller can reserve that space. Returns 0
        /// when there is no rule style or icon, or when contentRect has no area.
        /// </summary>
        internal int GetFormatIconWidth(ItemFormattingEventArgs e, Style style, Rectangle contentRect)
        {
            var image = e.Style?.Icon;
            if (image != null && contentRect.Width > 0 && contentRect.Height > 0)
            {
                Rectangle srcR, dstR;
                // Only the vertical line alignment matters for the icon. The null text is treated
                // as an empty string by GetStringFormat.
                StringAlignment colAlign = GetStringFormat(style, e.Style, null, false).LineAlignment;
                GetImageRect(image, contentRect, colAlign, out dstR, out srcR);
                return dstR.Width;
            }
            return 0;
        }

        /// <summary>
        /// Paints one owner-drawn cell with the rule style. The rectangle narrows step by step:
        /// full bounds for the background, minus Margins for the border, minus border widths and
        /// Padding for the histogram, then minus the icon for the content. Each Draw call uses the
        /// rectangle left by the one before, and the histogram lies under icon and text. Handled is
        /// set only after every step has run, so an early return leaves it unchanged.
        /// </summary>
        internal void RenderStyle(OwnerDrawCellEventArgs ode, ItemFormattingEventArgs e)
        {
            if (e.Style == null)
                return;

            IItemStyle s = e.Style;
            Style styleDisplay = ode.StyleDisplay;
            // Cells shown with the style named Highlight keep the grid's own background instead of
            // the rule color.
            bool isHighlighted = styleDisplay.GetName() == "Highlight";

            Rectangle r = ode.Bounds;

            // background
            DrawBackground(ode, r, s.BackColor, isHighlighted);

            // margins
            r = StyleContext.InnerRect(r, (Margins)styleDisplay.GetAttribute("Margins"), _grid.View.Rtl);
            // Margins larger than the cell leave no room, so drawing stops after the background.
            if (r.Width <= 0 || r.Height <= 0) // OverFlow
                return;

            // border
            DrawBorder(ode, r, s.BorderColor);

            // the rest goes on the inside
            r = ((Border)styleDisplay.GetAttribute("Border")).InnerRect(r, _grid.View.Rtl);

            // padding
            r = StyleContext.InnerRect(r, (Margins)styleDisplay.GetAttribute("Padding"), _grid.View.Rtl);

            // histogram
            DrawHistogram(ode, s, r);

            // icon
            DrawIcon(ode, s, ref r);

            // the content
            DrawContent(ode, styleDisplay, s, r, isHighlighted);

            ode.Handled = true;
        }

        private void DrawBackground(OwnerDrawCellEventArgs ode, Rectangle rect, Color color, bool isHighlighted)
        {
            // The grid paints its normal background in three cases: the rule sets no color, the
            // cell is highlighted, or a search string is set with StartSearchIndex 0 or more.
            // Otherwise the rule color fills the whole cell bounds, margins included.
            if (color.IsEmpty || isHighlighted || (!string.IsNullOrEmpty(ode.Search) && ode.StartSearchIndex > -1))
                ode.DrawCell(DrawCellFlags.Background);
            else
                using (Brush brush = new SolidBrush(color))
                    ode.Graphics.FillRectangle(brush, rect);
        }

        private void DrawBorder(OwnerDrawCellEventArgs ode, Rectangle rect, Color color)
        {
            // A rule border color draws a one-pixel outline; without one the grid draws its usual
            // border.
            if (!color.IsEmpty)
            {
                Rectangle r = rect;
                // Moves the outline up and left by one pixel, but never to a negative coordinate.
                // A rect at (10, 5, 50, 20) is outlined at (9, 4, 50, 20); one at (0, 5, 50, 20)
                // keeps X at 0.
                if (r.X > 0) r.X -= 1;
                if (r.Y > 0) r.Y -= 1;
                using (Pen pen = new Pen(color))
                    ode.Graphics.DrawRectangle(pen, r);
            }
            else
                ode.DrawCell(DrawCellFlags.Border);
        }

        /// <summary>
        /// The style builds an image sized to rect, or returns null when it has no histogram. The
        /// image is stretched over the content area and disposed right after drawing, so each
        /// call's image is owned here. The rect is not reduced, so the icon and text drawn later
        /// sit on top of it.
        /// </summary>
        private void DrawHistogram(OwnerDrawCellEventArgs ode, IItemStyle style, Rectangle rect)
        {
            var img = style.GetHistogramImage(rect);
            if (img != null)
            {
                ode.Graphics.DrawImage(img, rect);
                img.Dispose();
            }
        }

        /// <summary>
        /// Draws the rule icon at the left edge of rect via GetImageRect and removes its width from
        /// rect, which is passed by ref so later content sees the narrowed area. In left-to-right
        /// layout X also moves past the icon. In right-to-left layout only the width shrinks.
        /// </summary>
        private void DrawIcon(OwnerDrawCellEventArgs ode, IItemStyle style, ref Rectangle rect)
        {
            Image image = style.Icon;
            if (image != null)
            {
                Rectangle srcR, dstR;

                // The icon's vertical placement follows the line alignment given to the cell text.
                StringAlignment colAlign = GetStringFormat(ode.StyleDisplay, style, ode.Text, false).LineAlignment;
                GetImageRect(image, rect, colAlign, out dstR, out srcR);
                ode.Graphics.DrawImage(image, dstR, srcR, GraphicsUnit.Pixel);
                rect.Width -= dstR.Width;
                if (!_grid.View.Rtl)
                    rect.X += dstR.Width;
            }
        }

        /// <summary>
        /// Fits an image into contentRect. Its height is capped at the grid's default row height,
        /// width is scaled in proportion, and both are clipped to the content rectangle. srcR is
        /// the matching part of the image in image pixels, so clipping crops rather than squeezes.
        /// Example: row height 20, a 32x32 image and a 100x18 area give scale 0.625, dstR 20x18 and
        /// srcR 32x29 (18 / 0.625 = 28.8, rounded). Near alignment keeps both at the top.
        /// </summary>
        internal void GetImageRect(Image img, Rectangle contentRect, StringAlignment a, out Rectangle dstR, out Rectangle srcR)
        {
            int h = Math.Min(_grid.View.Rows.DefaultSizeDisplay, img.Height);
            // Scale is exactly 1 when the image already fits the row height.
            float scale = (h == img.Height) ? 1 : (float)h / img.Height;
            int w = Math.Min((int)Math.Round(img.Width * scale), contentRect.Width);
            h = Math.Min(h, contentRect.Height);
            // Converts the content size back into image pixels to find how much of the image fits.
            int w1 = Math.Min(img.Width, (int)Math.Round(contentRect.Width / scale));
            int h1 = Math.Min(img.Height, (int)Math.Round(contentRect.Height / scale));

            dstR = new Rectangle(contentRect.X, contentRect.Y, w, h);
            srcR = new Rectangle(0, 0, w1, h1);

            switch (a)
            {
                case StringAlignment.Center:
                    // Moves the destination down by half the spare height and crops the source
                    // evenly; in the example above srcR.Y is (32 - 29) * 0.5 = 1.5, cast to 1.
                    dstR.Y += (int)((contentRect.Height - h) * 0.5);
                    srcR.Y = (int)((img.Height - h1) * 0.5);
                    break;

                // Bottom alignment keeps the bottom part of the image.
                case StringAlignment.Far:
                    dstR.Y += contentRect.Height - h;
                    srcR.Y = img.Height - h1;
                    break;
            }
        }

        /// <summary>
        /// Custom-draws only when there is no sparkline and the rule changes font style, text color
        /// or alignment, or adds an icon. With an icon, rect has already been narrowed, and
        /// ode.DrawCell takes no rectangle to honor it. Otherwise the grid draws its content as
        /// usual.
        /// </summary>
        private void DrawContent(OwnerDrawCellEventArgs ode, Style styleDisplay, IItemStyle s, Rectangle rect, bool isHighlighted)
        {
            // image, text or stack
            if (ode.Sparkline == null && (s.FontStyle != FontStyle.Regular ||
                !s.ForeColor.IsEmpty || s.TextAlignment != default(ContentAlignment) || s.Icon != null))
            {
                Image img = ode.Image;
                string str = ode.Text;
                // ImageOnly drops the text, TextOnly drops the image and None draws nothing; other
                // Display values keep both.
                DisplayEnum de = (DisplayEnum)styleDisplay.GetAttribute("Display");
                switch (de)
                {
                    case DisplayEnum.ImageOnly:
                        str = null;
                        break;

                    case DisplayEnum.TextOnly:
                        img = null;
                        break;

                    case DisplayEnum.None:
                        return;
                }

                bool hasImage = (img != null);
                bool hasText = (str != null && str.Length > 0);
                if (hasImage || hasText)
                {
                    // The image is drawn first over the full rect, so text drawn later lies above
                    // it.
                    if (hasImage)
                        DrawImage(ode, styleDisplay, rect);

                    // Only Stack moves the text away from the image; in other modes the text
                    // shares the image's area.
                    if (hasImage && hasText && de == DisplayEnum.Stack)
                        rect = GetTextRectangle(styleDisplay, rect, img);

                    // DrawString reads ode.Text itself; the Display filter acts on it only through
                    // hasText.
                    if (hasText)
                        DrawString(ode, styleDisplay, s, rect, isHighlighted);
                }
            }
            else
                ode.DrawCell(DrawCellFlags.Content);
        }

        /// <summary>
        /// Checked with IndexOfAny in GetUseTextRenderer; a string holding any of these characters
        /// is drawn with TextRenderer.
        /// </summary>
        static readonly char[] _unsupportedChars = new[] { '\u200D', '\uE0D0', '\uF154' };

        /// <summary>
        /// Calculates the area where the text should be drawn when image and
        /// text are combined.
        /// </summary>
        /// <remarks>
        /// If the display mode is DisplayEnum.Overlay or the image alignment 
        /// is Stretch or Tile then the area for drawing the text is the same
        /// as the input parameter r.
        /// If the display mode is <see cref="DisplayEnum.Stack"/> then the
        /// size of the retangle changes depending on where the image is going
        /// to be drawn. If aligned to left the rectangle grows an amount equal
        /// to the image width plus the spacing in the left side. In the same way,
        /// the rectangle grows in other directions if the image is aligned to right,
        /// top or bottom.
        /// </remarks>
        /// <param name="s">Style</param>
        /// <param name="r">Initial rectangle</param>
        /// <param name="img">Image</param>
        /// <returns>Area where the text is to be drawn</returns>
        internal Rectangle GetTextRectangle(Style s, Rectangle r, Image img)
        {
            // The image's own size plus Spacing is cut from the side the image sits on, with left
            // and right swapped in right-to-left layout. Example: r = (0, 0, 100, 20), a
            // 16-pixel-wide image, Spacing 2, LeftCenter, left-to-right gives (18, 0, 82, 20).
            // CenterCenter, Scale and other centered alignments leave r unchanged.
            Rectangle txtRect = r;
            DisplayEnum de = (DisplayEnum)s.GetAttribute("Display");
            if (de == DisplayEnum.Overlay)
                return r;

            AlignImageEnum ai = (AlignImageEnum)s.GetAttribute("AlignImage");
            if ((ai == AlignImageEnum.Stretch) ||
                (ai == AlignImageEnum.Tile) ||
                img == null)
                return r;

            // Spacing is the gap between image and text, counted once on the image's side.
            int sp = (int)s.GetAttribute("Spacing");
            int width = img.Width + sp;
            int height = img.Height + sp;

            if (ImageOnLeft(ai, _grid.View.Rtl))
            {
                txtRect.X += width;
                txtRect.Width -= width;
            }
            else if (ImageOnRight(ai, _grid.View.Rtl))
            {
                txtRect.Width -= width;
            }
            else if (ImageOnTop(ai))
            {
                txtRect.Y += height;
                txtRect.Height -= height;
            }
            else if (ImageOnBottom(ai))
                txtRect.Height -= height;

            // Keeps the result inside r. If image plus spacing exceeds r, the width or height goes
            // negative, the intersect yields an empty rectangle and DrawString draws nothing.
            txtRect.Intersect(r);
            return txtRect;
        }

        /// <summary>
        /// Left alignments sit on the left in left-to-right layout, Right alignments in
        /// right-to-left layout; every other alignment gives false.
        /// </summary>
        private static bool ImageOnLeft(AlignImageEnum ai, bool rtl)
        {
            switch (ai)
            {
                case AlignImageEnum.LeftTop:
                case AlignImageEnum.LeftCenter:
                case AlignImageEnum.LeftBottom:
                    return !rtl;

                case AlignImageEnum.RightTop:
                case AlignImageEnum.RightCenter:
                case AlignImageEnum.RightBottom:
                    return rtl;
            }
            return false;
        }

        /// <summary>
        /// Mirror of ImageOnLeft: Right alignments in left-to-right layout, Left alignments in
        /// right-to-left layout.
        /// </summary>
        private static bool ImageOnRight(AlignImageEnum ai, bool rtl)
        {
            switch (ai)
            {
                case AlignImageEnum.LeftTop:
                case AlignImageEnum.LeftCenter:
                case AlignImageEnum.LeftBottom:
                    return rtl;

                case AlignImageEnum.RightTop:
                case AlignImageEnum.RightCenter:
                case AlignImageEnum.RightBottom:
                    return !rtl;
            }
            return false;
        }

        /// <summary>
        /// Only CenterTop counts as above the text; LeftTop and RightTop are caught earlier by the
        /// left and right checks.
        /// </summary>
        private static bool ImageOnTop(AlignImageEnum ai)
        {
            return ai == AlignImageEnum.CenterTop;
        }

        /// <summary>
        /// Only CenterBottom counts as below the text; the bottom corners go to the left and right
        /// checks.
        /// </summary>
        private static bool ImageOnBottom(AlignImageEnum ai)
        {
            return ai == AlignImageEnum.CenterBottom;
        }
        /// <summary>
        /// Draws the cell's own image, ode.Image, according to the style's AlignImage setting.
        /// Alignments without a special case are placed by GetImageRectangle.
        /// </summary>
        internal void DrawImage(OwnerDrawCellEventArgs ode, Style styleDisplay, Rectangle rect)
        {
            Image img = ode.Image;
            AlignImageEnum ai = (AlignImageEnum)styleDisplay.GetAttribute("AlignImage");
            switch (ai)
            {
                case AlignImageEnum.Stretch:
                    ode.Graphics.DrawImage(img, rect);
                    break;
                case AlignImageEnum.Tile:
                    using (TextureBrush tb = new TextureBrush(img))
                    {
                        // Moves the brush origin to the cell corner, so tiles start at the cell's
                        // top-left rather than at the graphics origin.
                        tb.TranslateTransform(rect.X, rect.Y);
                        ode.Graphics.FillRectangle(tb, rect);
                    }
                    break;
                case AlignImageEnum.TileStretch:
                    TileStretchImage(ode.Graphics, img, rect);
                    break;
                case AlignImageEnum.Hide:
                    break;
                default:
                    // The placed rect is no larger than the image (except Scale) and stays inside
                    // rect; a zero-area result draws nothing.
                    Rectangle r = GetImageRectangle(styleDisplay, rect, img, ai);
                    if (r.Width > 0 && r.Height > 0)
                    {
                        // Scale stretches the image into an aspect-preserving rectangle; the other
                        // alignments draw it unscaled and crop it.
                        if (ai == AlignImageEnum.Scale)
                            ode.Graphics.DrawImage(img, r);
                        else
                        {
                            // A metafile larger than the target in either direction is converted
                            // to a Bitmap of the same size before the pixel-unit crop below.
                            if (img is Metafile)
                            {
                                if (img.Width > r.Width || img.Height > r.Height)
                                    img = new Bitmap(img);
                            }
                            // The source window always starts at the image's top-left, so an image
                            // larger than the cell shows its top-left part whatever the alignment.
                            Rectangle sr = new Rectangle(0, 0, r.Width, r.Height);
                            ode.Graphics.DrawImage(img, r, sr, GraphicsUnit.Pixel);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Stretches an image in nine parts. Corners are copied unscaled, edges stretch along one
        /// axis and the middle stretches in both. A rect smaller than the image in both directions
        /// just gets the whole image shrunk into it.
        /// </summary>
        private void TileStretchImage(Graphics g, Image img, Rectangle r)
        {
            if (r.Width < img.Width && r.Height < img.Height)
            {
                g.DrawImage(img, r);
                return;
            }
            // Corner size is a third of the smaller of image and rect on each axis, by integer
            // division. Example: a 30x30 image in a 90x60 rect gives 10x10 corners. The top edge
            // maps source (10, 0, 10, 10) onto (10, 0, 70, 10), relative to rect, and the middle
            // maps (10, 10, 10, 10) onto (10, 10, 70, 40).
            Size s = new Size(Math.Min(img.Width / 3, r.Width / 3), Math.Min(img.Height / 3, r.Height / 3));
            Rectangle dr;
            Rectangle sr;

            // Corners are drawn only when both corner dimensions are nonzero.
            if ((s.Height > 0) && (s.Width > 0))
            {
                // Top left corner
                dr = new Rectangle(r.Location, s);
                sr = new Rectangle(Point.Empty, s);
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);

                // Top right corner
                dr.X = r.Right - s.Width;
                sr.X = img.Width - s.Width;
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);

                // Bottom left corner
                dr = new Rectangle(new Point(r.X, r.Bottom - s.Height), s);
                sr = new Rectangle(new Point(0, img.Height - s.Height), s);
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);

                // Bottom right corner
                dr.X = r.Right - s.Width;
                sr.X = img.Width - s.Width;
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
            }

            // Top and bottom edges
            if (s.Height > 0)
            {
                // An edge pair is drawn when its thickness is nonzero; with zero corner width it
                // spans the full rect width.
                dr = new Rectangle(r.X + s.Width, r.Y, r.Width - 2 * s.Width, s.Height);
                sr = new Rectangle(s.Width, 0, img.Width - 2 * s.Width, s.Height);
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
                dr.Y = r.Bottom - s.Height;
                sr.Y = img.Height - s.Height;
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
            }

            // Left and right edges
            if (s.Width > 0)
            {
                dr = new Rectangle(r.X, r.Y + s.Height, s.Width, r.Height - 2 * s.Height);
                sr = new Rectangle(0, s.Height, s.Width, img.Height - 2 * s.Height);
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
                dr.X = r.Right - s.Width;
                sr.X = img.Width - s.Width;
                g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
            }

            // Middle rectangle
            dr = new Rectangle(
                r.X + s.Width,
                r.Y + s.Height,
                r.Width - 2 * s.Width,
                r.Height - 2 * s.Height);
            // The middle is always drawn. A 2x2 image has 0x0 corners, so the whole image is
            // simply stretched over all of rect.
            sr = new Rectangle(
                s.Width,
                s.Height,
                img.Width - 2 * s.Width,
                img.Height - 2 * s.Height);
            g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Returns the gridas area where the image should be drawn
        /// </summary>
        /// <param name="s">Style</param>
        /// <param name="r">Initial area</param>
        /// <param name="img">Image</param>
        /// <param name="ai">Alignment</param>
        internal Rectangle GetImageRectangle(Style s, Rectangle r, Image img, AlignImageEnum ai)
        {
            // Hide, Stretch and the tile modes use the whole rect. Otherwise the image size,
            // capped at rect, is placed by splitting the spare width and height by alignment, with
            // integer halves for centering. Example: a 16x16 image in a 100x40 rect with
            // CenterCenter is offset by (42, 12).
            if (ai == AlignImageEnum.Hide ||
                ai == AlignImageEnum.Stretch ||
                ai == AlignImageEnum.Tile ||
                ai == AlignImageEnum.TileStretch)
                return r;

            Rectangle imgRect = r;
            Size imgSize = img.Size;

            // The cap uses the image's natural size, so this step never enlarges an image.
            if (imgSize.Width < imgRect.Width)
            {
                imgRect.Width = imgSize.Width;
            }
            if (imgSize.Height < imgRect.Height)
            {
                imgRect.Height = imgSize.Height;
            }

            // In right-to-left layout left and right alignments swap; center alignments and Scale
            // are unchanged.
            if (_grid.View.Rtl)
            {
                switch (ai)
                {
                    case AlignImageEnum.LeftTop:
                        ai = AlignImageEnum.RightTop;
                        break;
                    case AlignImageEnum.LeftCenter:
                        ai = AlignImageEnum.RightCenter;
                        break;
                    case AlignImageEnum.LeftBottom:
                        ai = AlignImageEnum.RightBottom;
                        break;
                    case AlignImageEnum.RightTop:
                        ai = AlignImageEnum.LeftTop;
                        break;
                    case AlignImageEnum.RightCenter:
                        ai = AlignImageEnum.LeftCenter;
                        break;
                    case AlignImageEnum.RightBottom:
                        ai = AlignImageEnum.LeftBottom;
                        break;
                }
            }

            int heightGap = r.Height - imgRect.Height;
            int widthGap = r.Width - imgRect.Width;

            switch (ai)
            {
                case AlignImageEnum.LeftCenter:
                    imgRect.Offset(0, heightGap / 2);
                    break;
                case AlignImageEnum.LeftBottom:
                    imgRect.Offset(0, heightGap);
                    break;
                case AlignImageEnum.RightTop:
                    imgRect.Offset(widthGap, 0);
                    break;
                case AlignImageEnum.RightCenter:
                    imgRect.Offset(widthGap, heightGap / 2);
                    break;
                case AlignImageEnum.RightBottom:
                    imgRect.Offset(widthGap, heightGap);
                    break;
                case AlignImageEnum.CenterTop:
                    imgRect.Offset(widthGap / 2, 0);
                    break;
                case AlignImageEnum.CenterCenter:
                    imgRect.Offset(widthGap / 2, heightGap / 2);
                    break;
                case AlignImageEnum.CenterBottom:
                    imgRect.Offset(widthGap / 2, heightGap);
                    break;
                // Scale ignores the cap and fits the image's aspect ratio into all of r, centered.
                // Example: r is 100x40 and the image 50x50. Since 100 * 50 > 40 * 50, the width
                // becomes 40 * 50 / 50 = 40, and the 40x40 result is offset by (30, 0).
                case AlignImageEnum.Scale:
                    imgRect = r;
                    // Cross-multiplying compares aspect ratios without floating point: a rect
                    // wider than the image limits by height, otherwise by width.
                    if (imgRect.Width * imgSize.Height > imgRect.Height * imgSize.Width)
                        imgRect.Width = imgRect.Height * imgSize.Width / imgSize.Height;
                    else
                        imgRect.Height = imgRect.Width * imgSize.Height / imgSize.Width;

                    heightGap = r.Height - imgRect.Height;
                    widthGap = r.Width - imgRect.Width;
                    imgRect.Offset(widthGap / 2, heightGap / 2);
                    break;
                // LeftTop stays at r's top-left corner.
                case AlignImageEnum.LeftTop:
                    break;
            }

            // Clamps the final rectangle to r.
            imgRect.Intersect(r);

            return imgRect;
        }
        /// <summary>
        /// Draws ode.Text with the rule's font style, color and alignment, plus the style's
        /// trimming, wrap, text effect and search highlight. GetUseTextRenderer picks TextRenderer
        /// with TextFormatFlags or GDI+ with a StringFormat. Empty text or a rect with no area
        /// draws nothing.
        /// </summary>
        private void DrawString(OwnerDrawCellEventArgs ode, Style styleDisplay, IItemStyle s, Rectangle rect, bool isHighlighted)
        {
            string str = ode.Text;
            if (str == null || str.Length == 0 || rect.Width <= 0 || rect.Height <= 0)
                return;

            // the string format could throw exceptions very deep in the graphics
            // stuff if we give it too much text (45227)
            if (str.Length > 32000)
                str = str.Substring(0, 32000);

            // note: we may mess with the font, 
            // so we must clone or create one
            Font ft = (Font)styleDisplay.GetAttribute("Font");
            // A new font is created only when the rule changes the style, and the same condition
            // disposes it at the end, so the style's shared font is never disposed here.
            if (s.FontStyle != FontStyle.Regular)
                ft = new Font(ft, s.FontStyle);
            // An empty rule color falls back to the color of the style's ForeColor brush, read as
            // a SolidBrush.
            Color fc = (s.ForeColor.IsEmpty) ? ((SolidBrush)styleDisplay.GetAttribute("ForeColor")).Color : s.ForeColor;
            Brush searchBrush = (Brush)styleDisplay.GetAttribute("SearchBackColor");
            TextEffectEnum te = (TextEffectEnum)styleDisplay.GetAttribute("TextEffect");
            TextDirEnum td = (TextDirEnum)styleDisplay.GetAttribute("Direction");

            // decide whether we should use TextRenderer to draw the text
            if (GetUseTextRenderer(str, td))
            {
                // paint text using GDI
                Color searchFColor = ((SolidBrush)searchBrush).Color;
                // The flags carry alignment, wrapping, ellipsis and right-to-left direction for
                // TextRenderer.
                TextFormatFlags flags = GetTextFormatFlags(styleDisplay, s, str);

                // draw effects
                int effectOffset = te == TextEffectEnum.Raised ? 1 : -1;

                // Raised draws a shadow-colored copy one pixel down and right; any other non-Flat
                // effect draws a light-colored copy one pixel up and left. The rect is moved back
                // before the real text is drawn on top.
                if (te != TextEffectEnum.Flat)
                {
                    var et = te == TextEffectEnum.Raised ? StyleContext._shadowBrush : StyleContext._lightBrush;
                    rect.Offset(effectOffset, effectOffset);
                    // TextRenderer.DrawText paints with text antialiasing
                    TextRenderer.DrawText(ode.Graphics, str, ft, rect, et.Color, flags);
                    rect.Offset(-effectOffset, -effectOffset);
                }


                // highlight text
                using (var nsh = new NativeStringHandler(ode.Graphics))
                {
                    // Draws the text in fc and marks the search match, starting at
                    // StartSearchIndex, in the search color.
                    nsh.DrawSearchedStringGDI(rect, str, ode.Search, ft, flags, fc, searchFColor, ode.StartSearchIndex);
                }
            }
            else
            {
                // paint text using GDI+

                // setup alignment, trimming
                bool shortBox = rect.Height <= ode.Graphics.MeasureString("A", ft).Height;
                // A rect no taller than one line of the font, measured with "A", is a short box;
                // GetStringFormat then drops line limit and clipping and aligns to the top.
                using (StringFormat sf = GetStringFormat(styleDisplay, s, str, shortBox))
                {
                    // adjust for text direction
                    Matrix m = null;
                    GraphicsState gs = null;
                    // May set vertical flags on sf and rotate the graphics; gs is non-null only
                    // when the transform changed and must be restored after drawing.
                    ApplyRotation(ode.Graphics, rect, td, str, sf, out m, out gs);

                    // draw effects

                    int effectOffset = te == TextEffectEnum.Raised ? 1 : -1;

                    // Same one-pixel effect offset as in the TextRenderer branch, drawn with GDI+
                    // and the same StringFormat.
                    if (te != TextEffectEnum.Flat)
                    {
                        var et = te == TextEffectEnum.Raised ? StyleContext._shadowBrush : StyleContext._lightBrush;
                        rect.Offset(effectOffset, effectOffset);
                        ode.Graphics.DrawString(str, ft, et, rect, sf);
                        rect.Offset(-effectOffset, -effectOffset);
                    }

                    // then draw the string, can't use e.DrawCell because it's already
                    // serving stacked image
                    using (var nsh = new NativeStringHandler(ode.Graphics))
                    {
                        using (SolidBrush brush = new SolidBrush(fc))
                        {
                            // This path marks the search match with the SearchBackColor brush
                            // itself rather than its color.
                            nsh.DrawSearchedStringGDIPlus(rect, str, ode.Search, ft, sf, brush, searchBrush, ode.StartSearchIndex);
                        }
                    }

                    // restore graphics/transformation if we rotated it
                    if (gs != null)
                    {
                        // Restores the saved state and undoes the 180-degree rotation of Up text
                        // before anything else is drawn.
                        ode.Graphics.Restore(gs);
                        m.Dispose();
                    }
                }
            }

            // done with style
            if (s.FontStyle != FontStyle.Regular)
                ft.Dispose();
        }

        /// <summary>
        /// Gets a value indicating whether to use TextRenderer to draw the text.
        /// </summary>
        /// <returns>True to use TextRenderer, False to use the older GDI+.</returns>
        private bool GetUseTextRenderer(string str, TextDirEnum td)
        {
            // TextRenderer can't handle rotated text:
            if (!_grid.View.UseCompatibleTextRendering && td == TextDirEnum.Horizontal)
                return true;

            // TextRenderer can't handle some characters:
            // A warning is shown when trying to measure a string that contains certain Unicode characters.
            // These characters result in zero length bounding boxes, so they are not rendered.
            // http://source.mozdev.org/openofficeorg/entries/20070926/workaround-mscharacterset
            // http://msdn.microsoft.com/en-us/library/cc194685.aspx
            // ZERO WIDTH JOINER (U+200D)
            // U+E0D0   n/a  n/a           Microsoft PUA 0xe0d0
            // U+F154   n/a n/a           Microsoft PUA 0xf154

            if (str != null && str.IndexOfAny(_unsupportedChars) > -1)
                return true;

            // GDI+ is better for rotated text:
            return false;
        }

        /// <summary>
        /// Builds the TextRenderer flags that match what GetStringFormat builds for GDI+. NoPrefix
        /// keeps ampersands literal, and PreserveGraphicsClipping keeps text inside the graphics
        /// clip. A rule TextAlignment replaces the style's AlignHorz and AlignVert entirely.
        /// </summary>
        private TextFormatFlags GetTextFormatFlags(Style styleDisplay, IItemStyle s, string str)
        {
            bool rtl = _grid.View.Rtl;

            TextFormatFlags flags = TextFormatFlags.NoPrefix
                                    | TextFormatFlags.TextBoxControl
                                    | TextFormatFlags.PreserveGraphicsClipping;

            // Character and word ellipsis both map to WordEllipsis, and EllipsisPath maps to
            // PathEllipsis; other trimming adds no ellipsis.
            switch ((StringTrimming)styleDisplay.GetAttribute("Trimming"))
            {
                case StringTrimming.EllipsisCharacter:
                case StringTrimming.EllipsisWord:
                    flags |= TextFormatFlags.WordEllipsis;
                    break;

                case StringTrimming.EllipsisPath:
                    flags |= TextFormatFlags.PathEllipsis;
                    break;
            }


            if ((bool)styleDisplay.GetAttribute("Wrap"))
                flags |= TextFormatFlags.WordBreak;

            if (s.TextAlignment != default(ContentAlignment))
            {
                // Rule alignments are screen sides and are not mirrored in right-to-left layout.
                switch (s.TextAlignment)
                {
                    case ContentAlignment.TopLeft:
                        flags |= TextFormatFlags.Top;
                        flags |= TextFormatFlags.Left;
                        break;
                    case ContentAlignment.TopCenter:
                        flags |= TextFormatFlags.Top;
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.TopRight:
                        flags |= TextFormatFlags.Top;
                        flags |= TextFormatFlags.Right;
                        break;
                    case ContentAlignment.MiddleLeft:
                        flags |= TextFormatFlags.VerticalCenter;
                        flags |= TextFormatFlags.Left;
                        break;
                    case ContentAlignment.MiddleCenter:
                        flags |= TextFormatFlags.VerticalCenter;
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.MiddleRight:
                        flags |= TextFormatFlags.VerticalCenter;
                        flags |= TextFormatFlags.Right;
                        break;
                    case ContentAlignment.BottomLeft:
                        flags |= TextFormatFlags.Bottom;
                        flags |= TextFormatFlags.Left;
                        break;
                    case ContentAlignment.BottomCenter:
                        flags |= TextFormatFlags.Bottom;
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.BottomRight:
                        flags |= TextFormatFlags.Bottom;
                        flags |= TextFormatFlags.Right;
                        break;
                }
            }
            else
            {
                // Near and Justify go to the reading start (the right in right-to-left layout) and
                // Far to the reading end. General puts numeric text on the right in both layouts
                // and other text at the reading start.
                switch ((AlignHorzEnum)styleDisplay.GetAttribute("AlignHorz"))
                {
                    case AlignHorzEnum.Justify:
                    case AlignHorzEnum.Near:
                        flags |= rtl ? TextFormatFlags.Right : TextFormatFlags.Left;
                        break;

                    case AlignHorzEnum.Far:
                        flags |= rtl ? TextFormatFlags.Left : TextFormatFlags.Right;
                        break;

                    case AlignHorzEnum.Center:
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;

                    case AlignHorzEnum.General:
                        flags |= Types.IsNumeric(str) ? TextFormatFlags.Right
                                 : rtl ? TextFormatFlags.Right : TextFormatFlags.Left;
                        break;
                }

                // A vertical value other than Top, Center or Bottom adds no flag, which leaves
                // text at the top because TextFormatFlags.Top is zero.
                switch ((AlignVertEnum)styleDisplay.GetAttribute("AlignVert"))
                {
                    case AlignVertEnum.Top:
                        flags |= TextFormatFlags.Top;
                        break;

                    case AlignVertEnum.Center:
                        flags |= TextFormatFlags.VerticalCenter;
                        break;

                    case AlignVertEnum.Bottom:
                        flags |= TextFormatFlags.Bottom;
                        break;
                }
            }

            // Numeric text keeps left-to-right order even in right-to-left layout, so digits and
            // signs are not reordered.
            if (rtl && !Types.IsNumeric(str))
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            return flags;
        }

        /// <summary>
        /// Builds a new StringFormat from a copy of the style's format, so changes here never touch
        /// the style. Alignment comes from the rule's TextAlignment or else the style's AlignHorz
        /// and AlignVert. Short-box, trailing-space and right-to-left adjustments follow. Returns
        /// null once the grid view is disposed; DrawString disposes the result with using.
        /// </summary>
        internal StringFormat GetStringFormat(Style styleDisplay, IItemStyle s, string str, bool shortBox)
        {
            if (_grid.View.IsDisposed) return null;

            // Null text is treated as empty so the EndsWith and IsNumeric checks below work.
            if (str == null)
            {
                str = string.Empty;
            }

            bool rtl = _grid.View.Rtl;

            // start with style
            StringFormat f = new StringFormat(styleDisplay.GetStringFormat());

            // default formatting
            f.Trimming = (StringTrimming)styleDisplay.GetAttribute("Trimming");

            // NoWrap is set as the inverse of the style's Wrap attribute.
            bool wrap = (bool)styleDisplay.GetAttribute("Wrap");
            SetFormatFlag(f, StringFormatFlags.NoWrap, !wrap);

            // check for general formatting
            if (s.TextAlignment != default(ContentAlignment))
            {
                switch (s.TextAlignment)
                {
                    case ContentAlignment.TopLeft:
                        f.LineAlignment = StringAlignment.Near;
                        f.Alignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.TopCenter:
                        f.LineAlignment = StringAlignment.Near;
                        f.Alignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.TopRight:
                        f.LineAlignment = StringAlignment.Near;
                        f.Alignment = StringAlignment.Far;
                        break;

                    case ContentAlignment.MiddleLeft:
                        f.LineAlignment = StringAlignment.Center;
                        f.Alignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.MiddleCenter:
                        f.LineAlignment = StringAlignment.Center;
                        f.Alignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.MiddleRight:
                        f.LineAlignment = StringAlignment.Center;
                        f.Alignment = StringAlignment.Far;
                        break;

                    case ContentAlignment.BottomLeft:
                        f.LineAlignment = StringAlignment.Far;
                        f.Alignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.BottomCenter:
                        f.LineAlignment = StringAlignment.Far;
                        f.Alignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.BottomRight:
                        f.LineAlignment = StringAlignment.Far;
                        f.Alignment = StringAlignment.Far;
                        break;
                }
            }
            else
            {
                switch ((AlignHorzEnum)styleDisplay.GetAttribute("AlignHorz"))
                {
                    case AlignHorzEnum.Justify:
                    case AlignHorzEnum.Near:
                        f.Alignment = StringAlignment.Near;
                        break;

                    case AlignHorzEnum.Far:
                        f.Alignment = StringAlignment.Far;
                        break;

                    // In right-to-left layout General is Near, which the right-to-left flag set
                    // below shows on the right. In left-to-right layout numeric text goes Far and
                    // other text Near.
                    case AlignHorzEnum.General:
                        f.Alignment =
                            rtl ? StringAlignment.Near :
                                Types.IsNumeric(str) ? StringAlignment.Far :
                                StringAlignment.Near;
                        break;

                    case AlignHorzEnum.Center:
                        f.Alignment = StringAlignment.Center;
                        break;
                }

                switch ((AlignVertEnum)styleDisplay.GetAttribute("AlignVert"))
                {
                    case AlignVertEnum.Top:
                        f.LineAlignment = StringAlignment.Near;
                        break;

                    case AlignVertEnum.Center:
                        f.LineAlignment = StringAlignment.Center;
                        break;

                    case AlignVertEnum.Bottom:
                        f.LineAlignment = StringAlignment.Far;
                        break;
                }
            }

            // In a taller box only whole lines are laid out, and clipping is off whenever a
            // trimming mode is set.
            if (shortBox)
            {
                SetFormatFlag(f, StringFormatFlags.LineLimit, false);
                SetFormatFlag(f, StringFormatFlags.NoClip, false);
                f.LineAlignment = StringAlignment.Near;
            }
            else
            {
                SetFormatFlag(f, StringFormatFlags.LineLimit, true);
                SetFormatFlag(f, StringFormatFlags.NoClip, f.Trimming != StringTrimming.None);
            }

            // GDI+ measures extra space, but then won't display it
            // see if this applies and fix the format
            if (str.EndsWith(" ") &&
                ((f.Alignment == StringAlignment.Far && !rtl) ||
                 (f.Alignment == StringAlignment.Near && rtl)))
                SetFormatFlag(f, StringFormatFlags.MeasureTrailingSpaces, true);
            else if ((f.FormatFlags & StringFormatFlags.MeasureTrailingSpaces) != 0)
                SetFormatFlag(f, StringFormatFlags.MeasureTrailingSpaces, false);

            // Numeric text in right-to-left layout is laid out left-to-right with Near and Far
            // swapped, so it stays on the same screen side. Example: "123" with General is Near
            // above and becomes Far without the right-to-left flag, which is still the right edge.
            if (rtl && Types.IsNumeric(str))
            {
                SetFormatFlag(f, StringFormatFlags.DirectionRightToLeft, false);
                switch (f.Alignment)
                {
                    case StringAlignment.Near:
                        f.Alignment = StringAlignment.Far;
                        break;

                    case StringAlignment.Far:
                        f.Alignment = StringAlignment.Near;
                        break;
                }
            }
            else
                SetFormatFlag(f, StringFormatFlags.DirectionRightToLeft, rtl);

            // Vertical direction is cleared here; ApplyRotation sets it again for rotated text.
            SetFormatFlag(f, StringFormatFlags.DirectionVertical, false);
            return f;
        }

        /// <summary>
        /// Sets or clears one flag bit and leaves the others; does nothing once the grid view is
        /// disposed.
        /// </summary>
        private void SetFormatFlag(StringFormat format, StringFormatFlags f, bool value)
        {
            if (_grid.View.IsDisposed) return;
            format.FormatFlags = value ? format.FormatFlags | f : format.FormatFlags & ~f;
        }

        /// <summary>
        /// Prepares vertical text for GDI+. Up and Down both set the vertical and right-to-left
        /// flags, and Up also rotates the graphics 180 degrees around the rect center. Horizontal
        /// and any other direction change nothing. The caller restores gs and disposes m.
        /// </summary>
        private void ApplyRotation(Graphics g, Rectangle r, TextDirEnum td, string str, StringFormat format, out Matrix m, out GraphicsState gs)
        {
            m = null;
            gs = null;
            if (td == TextDirEnum.Horizontal)
                return;

            // Chinese chars don't support rotation in GDI+, so we use TD_Down in such case
            bool chinese = false;
            // Text with any character in the listed code-point ranges is drawn Down even when Up
            // was asked; the scan stops at the first such character.
            foreach (var item in str)
            {
                if (((item >= 0x3000) && (item <= 0x303f))    // unicode 3.0 つゞ〜(』「?/:
                    || ((item >= 0x3040) && (item <= 0x309f)) // unicode 3.0 ひらがな
                    || ((item >= 0x30a0) && (item <= 0x30ff)) // unicode 3.0 カタカナ
                    || ((item >= 0xff00) && (item <= 0xffef)) // unicode 3.0 半角記号等
                     || ((item >= 0x4e00) && (item <= 0x9fff))) // unicode 3.0 Chinese
                {
                    chinese = true;
                    break;
                }
            }
            if (chinese && td == TextDirEnum.Up)
                td = TextDirEnum.Down;

            switch (td)
            {
                case TextDirEnum.Up:
                    // top-down, right-to-left
                    SetFormatFlag(format, StringFormatFlags.DirectionVertical, true);
                    SetFormatFlag(format, StringFormatFlags.DirectionRightToLeft, true);

                    // apply transformation
                    gs = g.Save();
                    m = new Matrix();
                    // Rotating about the rect center keeps the turned text within the same cell
                    // rectangle.
                    m.RotateAt(180, new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                    // Assigning replaces the previous transform until the saved state is restored.
                    g.Transform = m;
                    break;

                case TextDirEnum.Down:
                    // top-down, right-to-left
                    SetFormatFlag(format, StringFormatFlags.DirectionVertical, true);
                    SetFormatFlag(format, StringFormatFlags.DirectionRightToLeft, true);
                    break;
            }
        }

        #endregion Render

    }
}
