/*
 * Defines the internal text-box contract: editing, modified and error flags, a link to its
 * ITextBoxHolder, and calls to start and stop editing, refresh text and validate.
 */
namespace C1.Win.Input.View
{
	internal interface IInternalTextBox
	{
		bool CausesValidation { get; set; }
		bool InternalModified { get; set; }
		bool DisabledAfterBinding { get; set; }
		bool EditMode { get; }
		object ValueBeforeEdit { get; set; }
		bool ErrorState { get; set; }
		object Tag { get; set; }

		void SetHolder(ITextBoxHolder holder);

		void UpdateText();

		/// <summary>
		/// Both options default to true, so a call with no arguments requests both.
		/// </summary>
		void StartEditing(bool clearModified = true, bool updateValueBeforeEdit = true);
		void StopEditing();

		void ValidateText();
	}
}
