/*
 * Holds a list-box choice field's top visible index, read from the TI entry, and exposes its
 * selection and default selection as index arrays over the inherited values.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal class ListBoxField : ChoiceField
	{
		private int _topIndex;

		public ListBoxField()
		{
			Flags = FieldFlags.None;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			// Set before base.Read, so it keeps this value even when that read fails.
			_topIndex = pdh.GetInt("TI", 0);
			return base.Read(doc, pdh);
		}

		public int TopIndex
		{
			get { return _topIndex; }
			set
			{
				if (_topIndex == value)
					return;
				_topIndex = value;
			}
		}

		public int[] SelectedIndexes
		{
			get { return GetIndexes(Value); }
			set { Value = value; }
		}

		public int[] DefaultSelectedIndexes
		{
			get { return GetIndexes(DefaultValue); }
			set { DefaultValue = value; }
		}

		public bool MultiSelect
		{
			get { return GetFlag(FieldFlags.MultiSelect); }
			set { SetFlag(FieldFlags.MultiSelect, value); }
		}
	}
}
