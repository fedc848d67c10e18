/*
 * Models a radio-button field whose value is either a widget index, with -1 meaning no button on,
 * or a state name string. ParseValue maps an incoming name to the position of the widget with that
 * on-state, keeps the name itself when several widgets share it, and otherwise falls back to the
 * base parser. Imported values take the same path.
 */
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	internal class RadioButtonField : Field
	{
		private string[] _opt;

		public RadioButtonField()
		{
			Type = FieldType.Btn;
			Flags = FieldFlags.Radio;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!base.Read(doc, pdh))
				return false;

			// The Boolean result is ignored, so a field without an Opt array still reads
			// successfully.
			pdh.TryGetStringArray("Opt", out _opt, false);
			return true;
		}

		internal override object GetDefValue()
		{
			// a negative index means Off state
			return -1;
		}

		internal override object ParseValue(object value)
		{
			string stringValue = value as string;
			if (string.IsNullOrEmpty(stringValue))
			{
				return base.ParseValue(value);
			}

			// "Off" is a special value to indicate no selection
			if (stringValue == "Off")
			{
				// a negative index means Off state
				return -1;
			}

			// Example: widgets with on-states A, B, A and input "B" give index 1; "A" is found at
			// 0 and again at 2, so the string "A" is returned.
			string[] onStates = Widgets.Select((wa_) => {
				return wa_.GetOnState();
			}).ToArray ();
			int index = Array.IndexOf(onStates, stringValue);
			if (index >= 0)
			{
				int nextIndex = Array.IndexOf(onStates, stringValue, index + 1);
				// if appear more than once, the value is name, use multiple selection
				if (nextIndex > index)
				{
					return stringValue;
				}
				return index;
			}
			return base.ParseValue(value);
		}

		internal override bool ConvertImportedValue(IList<string> importedValue, out object value)
		{
			// Only a single imported value is accepted; any other count yields false and a null
			// value.
			if (importedValue.Count != 1)
			{
				value = null;
				return false;
			}
			value = ParseValue(importedValue[0]);
			return true;
		}

		internal override void SetValueProp(object value)
		{
			SetValue(value);
		}

		public string[] Opt
		{
			get { return _opt; }
			set
			{
				if (_opt == value)
					return;
				_opt = value;
			}
		}

		public new object Value
		{
			get { return base.Value; }
			set { base.Value = value; }
		}

		public new object DefaultValue
		{
			get { return base.DefaultValue; }
			set { base.DefaultValue = value; }
		}

		public bool RadiosInUnison
		{
			get { return GetFlag(FieldFlags.RadiosInUnison); }
			set { SetFlag(FieldFlags.RadiosInUnison, value); }
		}
	}
}
