using System;
using System.Collections.Generic;

namespace C1.Win.Input.GrapeCity.Views
{
	/// <summary>
	/// The reading (furigana) of a text, in segments of source text and reading.
	/// </summary>
	internal class FuriganaSegments : List<KeyValuePair<string, string>>
	{
	}

	/// <summary>
	/// Provides data for the TextSourceChanged event of a furigana source.
	/// </summary>
	internal class TextSourceChangedEventArgs : EventArgs
	{
		public TextSourceChangedEventArgs(string text)
		{
			Text = text;
		}

		/// <summary>Gets the new source text.</summary>
		public string Text { get; }
	}
}
