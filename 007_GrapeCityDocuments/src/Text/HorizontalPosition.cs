/*
 * Horizontal anchors relative to a character, paragraph, content area or margin, each with a
 * center and inside or outside left and right edges, plus three Fixed positions.
 */
namespace GrapeCity.Documents.Text
{
	internal enum HorizontalPosition
	{
		CharCenter,
		CharLeftIn,
		CharLeftOut,
		CharRightIn,
		CharRightOut,
		ParagraphLeftIn,
		ParagraphLeftOut,
		ParagraphCenter,
		ParagraphRightIn,
		ParagraphRightOut,
		ContentLeftIn,
		ContentLeftOut,
		ContentCenter,
		ContentRightIn,
		ContentRightOut,
		MarginLeftIn,
		MarginLeftOut,
		MarginCenter,
		MarginRightIn,
		MarginRightOut,
		FixedLeft,
		FixedCenter,
		FixedRight
	}
}
