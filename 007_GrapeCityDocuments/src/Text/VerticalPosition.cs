/*
 * Lists vertical anchors as a reference box (character, paragraph, content, margin or fixed)
 * joined with an edge or the center; the implicit values run 0 through 22 in declaration order.
 */
namespace GrapeCity.Documents.Text
{
	enum VerticalPosition
	{
		CharCenter,
		CharTopIn,
		CharTopOut,
		CharBottomIn,
		CharBottomOut,
		ParagraphTopIn,
		ParagraphTopOut,
		ParagraphCenter,
		ParagraphBottomIn,
		ParagraphBottomOut,
		ContentTopIn,
		ContentTopOut,
		ContentCenter,
		ContentBottomIn,
		ContentBottomOut,
		MarginTopIn,
		MarginTopOut,
		MarginCenter,
		MarginBottomIn,
		MarginBottomOut,
		FixedTop,
		FixedCenter,
		FixedBottom
	}
}
