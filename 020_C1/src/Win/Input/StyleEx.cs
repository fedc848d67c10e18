/*
 * Maps between WinForms ImageLayout values and a Style's back image scaling and alignment.
 * SetBackgroundImage writes one mapping into a style and its state variants.
 * GetBackgroundImageLayout reads it back, so layouts set this way round-trip: Stretch, Zoom, Tile,
 * Center and None each come back as themselves.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Input
{
    static class StyleEx
    {
        /// <summary>
        /// This maps the style's scaling to the closest WinForms layout. It is the reverse of
        /// SetBackgroundImage, with center alignment standing for Center.
        /// </summary>
        internal static ImageLayout GetBackgroundImageLayout(this Style style)
        {
            // A missing style reads as no layout, matching the setter's silent return on null.
            if (style == null)
                return ImageLayout.None;

            switch (style.BackImageScaling)
            {
                case ImageScaling.None:
                    // Only center alignment maps back to Center, which matches the pairing
                    // SetBackgroundImage uses.
                    return style.BackImageAlignment == ImageAlignment.CenterCenter ? ImageLayout.Center : ImageLayout.None;
                // ScaleAlways is never written by SetBackgroundImage, so it maps to None instead
                // of to a layout.
                case ImageScaling.ScaleAlways:
                    return ImageLayout.None;
                case ImageScaling.DownsizeOnly:
                    return ImageLayout.Zoom;
                case ImageScaling.UpsizeOnly:
                    return ImageLayout.Stretch;
                // Every tiling and Grow mode collapses to Tile. Only TileAlways is what the setter
                // writes for Tile.
                case ImageScaling.TileVertically:
                case ImageScaling.TileHorizontally:
                case ImageScaling.TileAlways:
                case ImageScaling.Grow:
                    return ImageLayout.Tile;
            }
            return ImageLayout.None;
        }

        internal static void SetBackgroundImage(this Style style, Image image, ImageLayout layout)
        {
            if (style == null)
                return;

            // These defaults cover ImageLayout.None: no scaling, left alignment. Center changes
            // only the alignment and keeps the scaling None.
            var scaling = ImageScaling.None;
            var align = ImageAlignment.Left;
            switch (layout)
            {
                case ImageLayout.Stretch:
                    scaling = ImageScaling.UpsizeOnly;
                    break;
                case ImageLayout.Center:
                    align = ImageAlignment.CenterCenter;
                    break;
                case ImageLayout.Tile:
                    scaling = ImageScaling.TileAlways;
                    break;
                case ImageLayout.Zoom:
                    scaling = ImageScaling.DownsizeOnly;
                    break;
            }

            // The same image, scaling and alignment are written to each target. A null state style
            // is skipped, so a style without, say, a Hot variant still gets its base image.
            Action<Style, Image, ImageScaling, ImageAlignment> setImageAction = (s, img, iS, iA) =>
            {
                if (s == null)
                    return;

                s.BackImage = img;
                s.BackImageScaling = scaling;
                s.BackImageAlignment = align;
            };

            // The base style and all four state styles get the image, so it does not change when
            // the control is hot, pressed or disabled.
            setImageAction(style, image, scaling, align);
            setImageAction(style.Hot, image, scaling, align);
            setImageAction(style.Pressed, image, scaling, align);
            setImageAction(style.HotPressed, image, scaling, align);
            setImageAction(style.Disabled, image, scaling, align);
        }
    }
}
