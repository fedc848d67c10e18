/*
 * Text element for numeric input whose text box is an InternalNumericEdit, exposing its text box,
 * style and bounds through IInputTextElement.
 */
namespace C1.Win.Input.View
{
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Framework;

	internal class InputNumericEditElement : InputTextBoxElement, IInputTextElement
	{
		public InputNumericEditElement(INumericEditView owner) : base(owner)
		{
		}

		/// <summary>
		/// The base element calls this factory to get its text box, so the numeric editor replaces
		/// the plain TextBox.
		/// </summary>
		protected override TextBox CreateTextBoxControl()
		{
			return new InternalNumericEdit();
		}

		TextBox IInputTextElement.TextBox
		{
			get { return base.TextBox; }
		}

		Framework.Style IInputTextElement.Style
		{
			get { return base.Style; }
		}

		Rectangle IInputTextElement.Bounds
		{
			get { return base.Bounds; }
		}
	}
}
