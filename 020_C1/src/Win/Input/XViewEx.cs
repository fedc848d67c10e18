/*
 * Grows a size to make room for a single-line border. Any other border style leaves the size
 * unchanged.
 */
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Input
{
    static class XViewEx
    {
        internal static Size InflateBorder(this XView control, Size size)
        {
            // Width gains twice the system border width, and the height goes through
            // InflateBorderHeight. With a 1x1 border size, 100x20 becomes 102x22.
            if (control.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                return new Size(size.Width + SystemInformation.BorderSize.Width * 2, 
                                InflateBorderHeight(control, size.Height));

            return size;
        }

        internal static int InflateBorderHeight(this XView control, int height)
        {
            // The border is counted on both the top and bottom edges, hence the factor of two.
            if (control.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                return height + SystemInformation.BorderSize.Height * 2;

            return height;
        }
    }
}
