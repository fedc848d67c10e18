using System.Drawing;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A font setting that falls back to its parent's when it has none of its own.
	/// </summary>
	public class FontHolder
	{
		private Font _font;

		public FontHolder()
		{
		}

		public FontHolder(Font font)
		{
			_font = font;
		}

		/// <summary>Gets the parent setting, used when this one holds no font.</summary>
		public FontHolder Parent { get; set; }

		/// <summary>Gets or sets the font: its own, or else the parent's.</summary>
		public Font Font
		{
			get { return _font ?? (Parent == null ? null : Parent.Font); }
			set { _font = value; }
		}

		/// <summary>Gets whether the setting holds a font of its own.</summary>
		public bool HasOwnFont
		{
			get { return _font != null; }
		}
	}
}
