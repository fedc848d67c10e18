namespace C1.Win.FlexReport
{
	/// <summary>
	/// An item of a paragraph field's content.
	/// </summary>
	public abstract class ParagraphItem
	{
		/// <summary>Gets the paragraph field holding the item, or null.</summary>
		public ParagraphField Owner { get; internal set; }
	}
}
