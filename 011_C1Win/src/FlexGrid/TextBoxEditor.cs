using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The text editor of the grid's cells: its value is the text converted to the cell's data type
	/// (the text itself when it does not convert), so the column's validation rules see a typed value.
	/// </summary>
	internal class TextBoxEditor : TextBox, IC1EmbeddedEditor
	{
		private readonly Type _dataType;

		internal TextBoxEditor(Type dataType)
		{
			_dataType = dataType;
			BorderStyle = BorderStyle.None;
			Visible = false;
		}

		public object C1EditorGetValue()
		{
			if (_dataType == null || _dataType == typeof(string) || Text.Length == 0)
				return Text;
			return Util.Types.Coerce(Text, _dataType, false) ?? Text;
		}

		public void C1EditorUpdateBounds(Rectangle rc)
		{
			Bounds = rc;
		}
	}
}
