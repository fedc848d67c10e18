/*
 * Internal contract for button content: text with trimming and mnemonic handling, and an icon or
 * image given directly or taken from an ImageList by index or key. It also covers the text-image
 * layout and alignment, and auto-sizing through GetPreferredSize and the AutoSizeChanged event.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input.Base
{
    internal interface IButtonBase
    {
        StringTrimming Trimming { get; set; }

        string Text { get; set; }

        bool UseMnemonic { get; set; }

        C1Icon Icon { get; set; }

        TextImageRelation TextImageRelation { get; set; }

        ContentAlignment TextAlign { get; set; }

        ContentAlignment ImageAlign { get; set; }

        Image Image { get; set; }

        int ImageIndex { get; set; }

        string ImageKey { get; set; }

        ImageList ImageList { get; set; }

        bool AutoSize { get; set; }

        Size GetPreferredSize(Size proposedSize);

        event EventHandler AutoSizeChanged;
    }
}
