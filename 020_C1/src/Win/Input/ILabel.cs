/*
 * Internal label contract for text and an icon or image, given directly or taken from an ImageList
 * by index or key. It also sets their relation, alignment, trimming, mnemonic handling and
 * auto-sizing.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    internal interface ILabel
    {
        C1Icon Icon { get; set; }

        Image Image { get; set; }

        int ImageIndex { get; set; }

        string ImageKey { get; set; }

        ImageList ImageList { get; set; }

        string Text { get; set; }

        TextImageRelation TextImageRelation { get; set; }

        ContentAlignment ImageAlign { get; set; }

        ContentAlignment TextAlign { get; set; }

        StringTrimming Trimming { get; set; }

        /// <summary>
        /// PreferredHeight and PreferredWidth are read-only, while GetPreferredSize computes a size
        /// for a proposed bound.
        /// </summary>
        int PreferredHeight { get; }

        int PreferredWidth { get; }

        bool AutoSize { get; set; }

        bool UseMnemonic { get; set; }

        event EventHandler TextAlignChanged;

        Size GetPreferredSize(Size proposedSize);
    }
}
