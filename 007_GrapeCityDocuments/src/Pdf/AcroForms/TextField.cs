/*
 * Models a text field. Read adds the rich-text value (RV) and the default style string (DS) to the
 * base data, and only PDF string values are accepted as the field value. Changing either of those
 * two strings raises a widget appearance change. The Boolean properties are views over flag bits,
 * and two of them are inverted.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	internal class TextField : Field
	{
		private string _defaultStyleString;
		private string _richTextValue;

		public TextField()
		{
			Type = FieldType.Tx;
			Flags = FieldFlags.None;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!base.Read(doc, pdh))
				return false;
			
			_richTextValue = pdh.GetString("RV", null);
			_defaultStyleString = pdh.GetString("DS", null);
			return true;
		}

		internal override object ParseValue(object value)
		{
			// Anything other than a PdfString, including a plain .NET string, parses to null.
			if (value is PdfString pdfStr)
				return pdfStr.AsString();
			return null;
		}

		internal override bool ConvertImportedValue(IList<string> importedValue, out object value)
		{
			if (importedValue.Count != 1)
			{
				value = null;
				return false;
			}
			// The imported text is wrapped in a PdfString because ParseValue accepts only that
			// type; more or fewer than one value is rejected.
			value = ParseValue(new PdfString(importedValue[0]));
			return true;
		}

		public string RichTextValue
		{
			get { return _richTextValue; }
			set
			{
				if (_richTextValue == value)
					return;
				_richTextValue = value;
				// Fires only on a real change, because equal values return early.
				FireWidgetAppearancePropertyChanged();
			}
		}

		public string DefaultStyleString
		{
			get { return _defaultStyleString; }
			set
			{
				if (_defaultStyleString == value)
					return;
				_defaultStyleString = value;
				FireWidgetAppearancePropertyChanged();
			}
		}

		/// <summary>
		/// Unlike the button fields, the widget created here keeps its default back color and only
		/// its border is set solid; a get can add to Widgets.
		/// </summary>
		public WidgetAnnotation Widget
		{
			get
			{
				if (Widgets.Count <= 0)
				{
					var wa = new WidgetAnnotation();
					wa.Border.Style = BorderStyle.Solid;
					Widgets.Add(wa);
				}
				return Widgets[0];
			}
		}

		public new string Value
		{
			get { return base.Value as string; }
			set { base.Value = value; }
		}

		public new string DefaultValue
		{
			get { return base.DefaultValue as string; }
			set { base.DefaultValue = value; }
		}

		public new int MaxLen
		{
			get { return base.MaxLen; }
			set { base.MaxLen = value; }
		}

		public bool Multiline
		{
			get { return GetFlag(FieldFlags.Multiline); }
			set { SetFlag(FieldFlags.Multiline, value); }
		}

		public bool Password
		{
			get { return GetFlag(FieldFlags.Password); }
			set { SetFlag(FieldFlags.Password, value); }
		}

		public bool SpellCheck
		{
			// SpellCheck and Scrollable store the opposite of their value, so setting true clears
			// the DoNotSpellCheck or DoNotScroll bit.
			get { return !GetFlag(FieldFlags.DoNotSpellCheck); }
			set { SetFlag(FieldFlags.DoNotSpellCheck, !value); }
		}

		public bool Scrollable
		{
			get { return !GetFlag(FieldFlags.DoNotScroll); }
			set { SetFlag(FieldFlags.DoNotScroll, !value); }
		}

		public bool RichText
		{
			get 
			{
				// this is intended for RichText flag per spec, we use RadiosInUnison to
				// share the same bit value between TextField and ButtonField
#pragma warning disable CS0618 // Type or member is obsolete
                return GetFlag(FieldFlags.RadiosInUnison);
#pragma warning restore CS0618 // Type or member is obsolete
            }
			set 
			{
#pragma warning disable CS0618 // Type or member is obsolete
                SetFlag(FieldFlags.RadiosInUnison, value); 
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}
	}
}
