/*
 * Exposes a numeric editor's input helper, edit-mode flag and value from before editing.
 */
using C1.Win.Input.Formating;

namespace C1.Win.Input.View
{
	internal interface IInternalNumericEdit
	{
		NumericInputHelper NumericInputHelper { get; }
		bool EditMode { get; }
		object ValueBeforeEdit { get; }
	}
}
