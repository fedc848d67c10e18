/*
 * Defines the public text-box surface: alignment, empty marking, read-only flag, icon, theme
 * application and access to the hosted WinForms TextBox.
 */
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	public interface ITextBoxBaseView
	{
		bool MarkEmpty { get; set; }
		HorizontalAlignment HorizontalAlignment { get; set; }
		System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlignment { get; set; }

		TextBox GetTextBox();

		bool ReadOnly { get; set; }

		void ApplyStyle(BaseStyle currentTheme);

		C1Icon Icon { get; set; }

	}
}
