using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// The text box of the expression editor, as the completion modules and the popup see it.
	/// </summary>
	internal interface IExpressionTextEditor
	{
		string Text { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		bool Enabled { get; set; }
		Point Location { get; set; }
		Rectangle ClientRectangle { get; }
		RightToLeft RightToLeft { get; set; }
		Font Font { get; set; }

		event KeyEventHandler KeyDown;
		event KeyPressEventHandler KeyPress;
		event EventHandler LostFocus;
		event EventHandler RightToLeftChanged;
		event MouseEventHandler MouseMove;
		event MouseEventHandler MouseDown;
		event EventHandler TextChanged;

		Form FindForm();
		Point PointToScreen(Point point);
		Graphics CreateGraphics();
		void Invalidate();

		/// <summary>Gets the point under the character at index, in client coordinates.</summary>
		Point GetBottomCharPosition(int index);
	}
}
