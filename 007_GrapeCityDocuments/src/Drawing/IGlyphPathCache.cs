/*
 * Supplies glyph outline paths for drawing, looked up by glyph index from either a font or a CFF
 * table. The vertical variants also take the glyph's vx and vy values for vertical text.
 */
using GrapeCity.Documents.Text;
using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	interface IGlyphPathCache
	{
		PathEx GetGlyphPath(C1.Win.Document.Util.C1Graphics graphics, Font font, ushort glyphIndex);
		PathEx GetGlyphPath(C1.Win.Document.Util.C1Graphics graphics, CffTable font, ushort glyphIndex);
		PathEx GetVertGlyphPath(C1.Win.Document.Util.C1Graphics graphics, Font font, ushort glyphIndex, float glyphVx, float glyphVy);
		PathEx GetVertGlyphPath(C1.Win.Document.Util.C1Graphics graphics, CffTable font, ushort glyphIndex, float glyphVx, float glyphVy);
	}
}
