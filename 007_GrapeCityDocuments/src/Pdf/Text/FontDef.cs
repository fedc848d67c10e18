/*
 * Pairs a Font with a size; both are fixed once the object is created.
 */
namespace GrapeCity.Documents.Pdf.Text
{
	internal class FontDef
	{
		Font _font;

		float _size;

		public FontDef(Font font, float size)
		{
			this._font = font;
			this._size = size;
		}

		public Font Font => _font;

		public float Size => _size;
	}
}
