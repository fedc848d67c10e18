using C1.Win.Interop;

namespace C1.Win.Document.Util
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface IC1TextSelectionBuilder
	{
		IC1TextMeasurementContext TextMeasurementContext { get; }

		/// <summary>
		/// Size of current fragment content area in pixels.
		/// This may be logical pixels depending on the execution context.
		/// </summary>
		Size FragmentSizePx { get; }

		/// <summary>
		/// Takes pixels, the same unit as FragmentSizePx.
		/// </summary>
		bool ContainsChar(Rect rectPx);

		/// <summary>
		/// Coordinates are passed by ref, which also lets an implementation change them, so callers
		/// must not rely on them staying unchanged.
		/// </summary>
		bool Contains(ref C1TextBlockCoords tbcPx);
		bool IntersectsWith(ref C1TextBlockCoords tbcPx);

		/// <summary>
		/// Adds a text block.
		/// </summary>
		/// <param name="text">The block text.</param>
		/// <param name="boundsInFragmentContentAreaPx">The location of the upper left corner of the text block, relative to the fragment top left corner, and, the size of the block. The block location and size are specified in pixels, depending on the measurement device used.</param>
		void AddTextBlock(string text, Rect boundsInFragmentContentAreaPx);

		void AddHighlight(object highlightInfo);
	}
}
