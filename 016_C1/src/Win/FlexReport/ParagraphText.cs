namespace C1.Win.FlexReport
{
	/// <summary>
	/// A text item of a paragraph field.
	/// </summary>
	public class ParagraphText : ParagraphItem
	{
		public ParagraphText()
		{
			Text = new ScriptStringValue();
		}

		public ScriptStringValue Text { get; private set; }
	}
}
