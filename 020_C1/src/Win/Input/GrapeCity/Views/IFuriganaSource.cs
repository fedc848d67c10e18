using System;
using System.Windows.Forms;
using C1.Win.Input.GrapeCity.Framework.Input;

namespace C1.Win.Input.GrapeCity.Views
{
	/// <summary>
	/// Initiate must be called before any other member. StartEditing and EndEditing bracket an IME
	/// session, and UpdateImeDevice is called between them.
	/// </summary>
	internal interface IFuriganaSource : IDisposable
	{
		/// <summary>
		/// Gets the text to be analyzed for Furigana reading.
		/// </summary>
		string TextSource { get; }
		/// <summary>
		/// IME reconverting
		/// </summary>
		event EventHandler<TextSourceChangedEventArgs> TextSourceChanged;

		/// <summary>
		/// Gets the control that is related with the furigana source.
		/// </summary>
		Control Target { get; }
		/// <summary>
		/// Gets the furigana segments that the furigana source prefers to show.
		/// </summary>
		FuriganaSegments PreferredFuriganaSegments { get; }
		/// <summary>
		/// Called when IME recognizes the Text.
		/// </summary>
		void StartEditing(Ime imeDevice);
		/// <summary>
		/// Called when IME quits recognization.
		/// </summary>
		void EndEditing();
		/// <summary>
		/// Called when IME recognizing next word.
		/// </summary>
		void UpdateImeDevice(Ime imeDevice);
		/// <summary>
		/// Initialize, must call before use other methods or properties
		/// </summary>
		void Initiate();
	}
}
