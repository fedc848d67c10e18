/*
 * Defines the content a button-like view shows: an icon and text, with trimming, hotkey prefix,
 * alignment for each and the text-image relation.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Input.View
{
	internal interface IContentView
	{
		C1Icon Icon { get; set; }
		String Text { get; set; }
		StringTrimming Trimming { get; set; }
		/// <summary>
		/// HotkeyPrefix decides how an ampersand in Text is drawn: shown, hidden, or as an
		/// underline.
		/// </summary>
		HotkeyPrefix HotkeyPrefix { get; set; }

		TextImageRelation TextImageRelation { get; set; }
		ContentAlignment TextAlign { get; set; }
		ContentAlignment ImageAlign { get; set; }

		void SetAutoSize(bool autoSize);
	}
}
