/*
 * Works out where a ribbon form's window icon sits in the title bar and draws it there.
 * UpdateBounds decides whether the icon shows, from the form's system menu, ShowIcon, title bar
 * and border style, and computes a hit rectangle and a draw origin, mirrored for right-to-left.
 * Render draws at that origin, so UpdateBounds must run first.
 */
using System;

namespace C1.Win.Ribbon
{
    internal class FormIcon
    {
        /// <summary>
        /// Unscaled icon size in pixels, scaled through Util.Scale and used for both width and
        /// height.
        /// </summary>
        private const int ICON_WIDTH_MIN = 26;

        private C1RibbonForm _form;

        public FormIcon(C1RibbonForm form)
        {
            _form = form;
        }

        internal IntPtr Icon { get; set; }

        internal System.Drawing.Rectangle Bounds { get; private set; }

        internal int DrawXOffset { get; private set; }

        internal int DrawYOffset { get; private set; }

        internal bool Visible { get; private set; }

        internal bool UpdateBounds(System.Drawing.Rectangle windowRect)
        {
            bool wasVisible = Visible;
            // Reset first so that any failed condition below leaves the icon hidden.
            Visible = false;

            System.Windows.Forms.FormBorderStyle borderStyle = _form.FormBorderStyle;
            if (_form.HasSystemMenu
                && _form.ShowIcon
                && _form.HasTitleBar
                && borderStyle != System.Windows.Forms.FormBorderStyle.FixedDialog
                && borderStyle != System.Windows.Forms.FormBorderStyle.FixedToolWindow
                && borderStyle != System.Windows.Forms.FormBorderStyle.SizableToolWindow)
            {
                Visible = true;
                int custBorder = _form.GetCustomBorder();
                StyleConstSet csSet = _form.RibbonStyle.ConstSet;
                int offsetX = csSet[StyleConst.FormIconOffsetX] + custBorder;
                int offsetY = csSet[StyleConst.FormIconOffsetY] + custBorder;
                int titleHeight = csSet[StyleConst.FormTitleHeight];
                int minWidth = Util.Scale(ICON_WIDTH_MIN);

                if (!_form.Rtl)
                {
                    // Width runs from the custom border to the icon's right edge: offsetX 10
                    // (border 4 included) plus 26 minus 4 gives 32.
                    Bounds = new System.Drawing.Rectangle(windowRect.X + custBorder,
                                    windowRect.Y + custBorder, offsetX + minWidth - custBorder, titleHeight);
                    DrawXOffset = offsetX;
                    DrawYOffset = offsetY;
                }
                else
                {
                    // Mirrored so the icon area ends offsetX pixels from the window's right edge.
                    Bounds = new System.Drawing.Rectangle(windowRect.X + windowRect.Width - offsetX - minWidth,
                                windowRect.Y + custBorder, offsetX + minWidth - custBorder, titleHeight);
                    // Unlike Bounds, draw offsets leave out windowRect.X and windowRect.Y, so they
                    // are relative to the window.
                    DrawXOffset = windowRect.Width - offsetX - minWidth;
                    DrawYOffset = offsetY;
                }
            }

            // True only when visibility flipped; moved bounds alone return false.
            return Visible != wasVisible;
        }

        internal void Render(System.Drawing.Graphics g)
        {
            // Skips drawing when the form has no icon image.
            if (Visible && _form.WindowIcon != null)
            {
                int width = Util.Scale(ICON_WIDTH_MIN);
                g.DrawImage(_form.WindowIcon, DrawXOffset, DrawYOffset, width, width);
            }
        }
    }
}
