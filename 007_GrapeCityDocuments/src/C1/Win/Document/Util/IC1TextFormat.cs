/*
 * Describes text formatting as read-only font, culture, direction, decoration and colour values;
 * only the font face provider can be replaced.
 */
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// Represents a text format object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1TextFormat
	{
		IC1FontFaceProvider Font { get; set; }

		string FontName { get; }

		C1FontWeight FontWeight { get; }

		C1FontStyle FontStyle { get; }

		C1FontStretch FontStretch { get; }

		float FontSize { get; }

		CultureInfo Culture { get; }

		/// <summary>
		/// Nullable, so a format can leave direction unset instead of forcing left-to-right.
		/// </summary>
		bool? RightToLeft { get; }

		C1TextDecoration TextDecoration { get; }

		Color BackColor { get; }

		C1Brush Brush { get; }

		Color ForeColor { get; }
	}
}
