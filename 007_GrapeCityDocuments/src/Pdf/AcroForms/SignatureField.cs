/*
 * Models a signature field and its lock dictionary. SignatureField.Read runs the base read first,
 * then parses the Lock entry through SignatureLockedFields.Parser. That parser builds the lock
 * object, taking its type from the Action name and its field names from Fields. Signature fields
 * drop any value and default value when parsed.
 */
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal class SignatureLockedFields : PdfIndirectSerializableObject
	{
		internal delegate void EnumerateFieldDelegate(Field field);

		internal class Parser : PdfObjParser<SignatureLockedFields, IPdfDictHolder>
		{
			public static readonly Parser Instance = new Parser();
			/// <summary>
			/// Always succeeds; keys missing from the dictionary leave the defaults that Read sets.
			/// </summary>
			protected override bool TryParse(PdfParser parser, IPdfDictHolder pdh, out SignatureLockedFields obj)
			{
				obj = new SignatureLockedFields();
				obj.Read(pdh);
				return true;
			}
		}

		private SignatureLockedFieldsType _type;
		private ObservableCollection<string> _fieldNames;

		public SignatureLockedFields()
		{
			_fieldNames = new ObservableCollection<string>();
			_fieldNames.CollectionChanged += OnFieldNamesChanged;
		}

		/// <summary>
		/// A null fieldNames gives an empty list; the names are copied, so later changes to the
		/// source sequence do not reach this collection.
		/// </summary>
		public SignatureLockedFields(SignatureLockedFieldsType type, IEnumerable<string> fieldNames)
		{
			_type = type;
			_fieldNames = new ObservableCollection<string>();
			if (fieldNames != null)
			{
				foreach (string name in fieldNames)
				{
					_fieldNames.Add(name);
				}
			}
			_fieldNames.CollectionChanged += OnFieldNamesChanged;
		}

		private void OnFieldNamesChanged(object sender, EventArgs e)
		{
		}

		private void Read(IPdfDictHolder pdh)
		{
			string action = pdh.GetName("Action", null);
			// Action maps Exclude to AllButSpecified and Include to SpecifiedOnly; a missing or
			// any other name gives All.
			_type = SignatureLockedFieldsType.All;
			if (action == "Exclude")
			{
				_type = SignatureLockedFieldsType.AllButSpecified;
			}
			else if (action == "Include")
			{
				_type = SignatureLockedFieldsType.SpecifiedOnly;
			}
			string[] fields;
			// Field names are appended in order; without a Fields array the list stays empty.
			if (pdh.TryGetStringArray("Fields", out fields, false))
			{
				foreach (string name in fields)
				{
					this.FieldNames.Add(name);
				}
			}
		}

		public SignatureLockedFieldsType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;
				_type = value;
			}
		}

		public ObservableCollection<string> FieldNames
		{
			get { return _fieldNames; }
		}
	}

	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	internal class SignatureField : Field
	{
		private SignatureLockedFields _lockedFields;

		public SignatureField()
		{
			Type = FieldType.Sig;
			Flags = FieldFlags.None;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!base.Read(doc, pdh))
				return false;
			// Reached only after the base read succeeds, so a failed read leaves LockedFields
			// unchanged.
			_lockedFields = pdh.GetObject<SignatureLockedFields, SignatureLockedFields, IPdfDictHolder>(doc, "Lock", SignatureLockedFields.Parser.Instance);
			return true;
		}

		internal override void ParseValues(PdfDocument doc, IPdfDictHolder pdh)
		{
			// Both value and default are cleared whatever the dictionary holds, and the base
			// parser is not called.
			this.m_Value = null;
			this.m_DefaultValue = null;
		}

		/// <summary>
		/// Reading this adds a light-gray, solid-bordered widget when the list is empty, so a get
		/// can change Widgets.
		/// </summary>
		public WidgetAnnotation Widget
		{
			get
			{
				if (Widgets.Count <= 0)
				{
					var wa = new WidgetAnnotation
					{
						BackColor = System.Drawing.Color.LightGray
					};
					wa.Border.Style = BorderStyle.Solid;
					Widgets.Add(wa);
				}
				return Widgets[0];
			}
		}

		public SignatureLockedFields LockedFields
		{
			get { return _lockedFields; }
			set
			{
				if (object.ReferenceEquals(_lockedFields, value))
					return;
				_lockedFields = value;
			}
		}
	}
}
