using System;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.Input.GrapeCity.Text;
using C1.Win.Input.GrapeCity.Views;
using SizeF = System.Drawing.SizeF;
using C1.Win.Input.GrapeCity.Editors;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
	/// <summary>
	/// IME recognition type.
	/// </summary>
	public enum ImeType
	{
		/// <summary>
		/// By unidirection recognition only input be recognized.
		/// </summary>
		Unidirection,

		/// <summary>
		/// By bidirection recognition translated string will be recognized for IME.
		/// </summary>
		Bidirection
	}

	/// <summary>
	/// Some values are shared: TraditionalChineseTriggerReconversion and PrivateTriggerReconversion
	/// are both 515, so a value cannot be mapped back to one name.
	/// </summary>
	public enum ImeHotKeys
	{
		//Simplified Chinese
		SimplifiedChineseNonImeToggle = 16,
		SimplifiedChineseShapeToggle = 17,
		SimplifiedChineseSymbolToggle = 18,

		//Japanese
		JanpaneseOpenClose = 48,

		//Korean
		KoreanShapeToggle = 80,
		KoreanHanjaConvert = 81,
		KoreanEnglish = 82,

		//Traditional Chinese
		TraditionalChineseNonImeToggle = 112,
		TraditionalChineseShapeToggle = 113,
		TraditionalChineseSymbolToggle = 114,
		TraditionalChineseTriggerReconversion = 515,

		//Vista and later
		PrivateResendResultString = 512,
		PrivatePreviousComposition = 513,
		PrivateUIStyleToggle = 514,
		PrivateTriggerReconversion = 515
	}

	/// <summary>
	/// PreProcess returns a bool that the caller can use to decide whether to go on with the
	/// message; PostProcess runs afterwards.
	/// </summary>
	public interface IMessageProcessor
	{
		bool PreProcess(ref Message m);
		void PostProcess(ref Message m);
	}

	/// <summary>
	/// Processors are registered and removed on a window so they can see its messages.
	/// </summary>
	public interface IMessageWindow : IWin32Window
	{
		void AddMessageProcessor(IMessageProcessor processor);
		void RemoveMessageProcessor(IMessageProcessor processor);
	}

	/// <summary>
	/// Public copy of the internal Editors.ConvertMode; member order must match if values are
	/// converted between them.
	/// </summary>
	[Serializable]
	public enum ConvertMode
	{
		NoCandidate,
		ShowCandidate,
		FirstInCandidate
	}

	/// <summary>
	/// Public copy of Editors.ImeSentenceMode with the same explicit values.
	/// </summary>
	[Serializable]
	public enum ImeSentenceMode
	{
		/// <summary>
		/// ImeMode is given to IME from parent control.
		/// </summary>
		Inherit = 0,
		/// <summary>
		/// IME is disabled.
		/// </summary>
		NoControl = 1,
		/// <summary>
		/// No special behavior.
		/// </summary>
		Normal = 2,
		/// <summary>
		/// Latin words are trend to be given higher priority in Japanese sentence.
		/// </summary>
		BiasForNames = 3,
		/// <summary>
		/// Japanese words are trend to be given higher priority in Latin sentence.
		/// </summary>
		BiasForSpeech = 4,
		/// <summary>
		/// IME is enabled.
		/// </summary>
		Direct = 5
	}
}
