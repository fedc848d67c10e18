/*
 * Defines an element that hosts a WinForms TextBox, with its style, bounds and read-only flag.
 */
using C1.Framework;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.Input.View
{
	internal interface IInputTextElement
	{
		TextBox TextBox { get; }
		bool ReadOnly { get; set; }
		Style Style { get; }
		Rectangle Bounds { get; }
		Element GetElement();
	}
}
