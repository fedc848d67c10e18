using System;
using System.Windows.Forms;
using C1.Win.Themes.Shared;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The default text editor of node cells.
	/// </summary>
	internal class TreeTextEditor : TextBox, IC1TreeEditor, IC1ThemeControl
	{
		public TreeTextEditor()
		{
			BorderStyle = BorderStyle.FixedSingle;
		}

		public void SetValue(object value, string format)
		{
			IFormattable formattable = value as IFormattable;
			Text = formattable != null && !string.IsNullOrEmpty(format) ? formattable.ToString(format, null) : Convert.ToString(value);
			SelectAll();
		}

		public object GetValue()
		{
			return Text;
		}

		/// <summary>
		/// The text box shows the tree's cell colours, so a theme leaves it as it is.
		/// </summary>
		public void ThemeChanged(object theme)
		{
		}
	}
}
