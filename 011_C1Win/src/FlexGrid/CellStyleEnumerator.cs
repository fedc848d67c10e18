/*
 * Walks a list of internal Style objects through the non-generic IEnumerator interface, wrapping
 * each one in a new CellStyle as it is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Util.Licensing;

using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.Editors;
using C1.Win.FlexGrid.Util.Klass;
using Style = C1.Win.FlexGrid.Util.Styles.Style;


namespace C1.Win.FlexGrid
{
	internal class CellStyleEnumerator : System.Collections.IEnumerator
	{
		ArrayList _styles;
		int _index;
		internal CellStyleEnumerator(ArrayList styles)
		{
			_styles = styles;
			// Starting at -1 makes the first MoveNext land on index 0.
			_index = -1;
		}
		object System.Collections.IEnumerator.Current
		{
			// Every read builds a fresh wrapper, so two reads of the same position give different
			// CellStyle instances.
			get { return new CellStyle((Style)_styles[_index]); }
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			_index++;
			return _index < _styles.Count;
		}
		void System.Collections.IEnumerator.Reset() { _index = -1; }
	}
}
