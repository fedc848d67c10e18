/*
 * Combo-box choice field: it sets the Combo flag, exposes the value and default as selected option
 * indexes (-1 when nothing is selected) and maps Editable to the Edit flag.
 */
using System;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.AcroForms
{
    internal class ComboBoxField : ChoiceField
    {
        public ComboBoxField()
        {
            Flags = FieldFlags.Combo;
        }

        public int Value
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        public int DefaultValue
        {
            get => DefaultSelectedIndex;
            set => DefaultSelectedIndex = value;
        }

        public bool Editable
        {
            get { return GetFlag(FieldFlags.Edit); }
            set { SetFlag(FieldFlags.Edit, value); }
        }
    }
}
