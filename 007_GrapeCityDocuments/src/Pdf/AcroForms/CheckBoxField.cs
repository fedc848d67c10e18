/*
 * Check box button field whose value is a bool. A string value "Off" reads as false, and "true"
 * (as written by XFA) reads as true. A string equal to the first widget's on-state reads as true,
 * and otherwise only "Yes" reads as true. Empty or non-string values go to the base parser. Widget
 * creates a solid-bordered widget when none exists.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.AcroForms
{
    internal class CheckBoxField : Field
    {
        public CheckBoxField()
        {
            Type = FieldType.Btn;
            Flags = FieldFlags.None;
        }

        /// <summary>
        /// When fromImport is set, the on-state written in XML-value encoding also counts as
        /// checked. Example: with on-state "Checked", "Checked" gives true while "No" gives false.
        /// </summary>
        private object ParseValue(object value, bool fromImport)
        {
            var s = value as string;
            if (string.IsNullOrEmpty(s))
                return base.ParseValue(value);
            if (s == "Off")
                return false;
            if (s == "true") // XFA
                return true;
            // Only the first widget's on-state is consulted; the states of other widgets are
            // ignored.
            if (Widgets.Count >= 1)
            {
                var onState = Widgets[0].GetOnState();
                if (!string.IsNullOrEmpty(onState))
                {
                    if (s == onState)
                        return true;
                    if (fromImport && PdfUtil.EncodePdfNameAsXmlValue(onState) == s)
                    {
                        // translate name to value ignoring name encoding
                        return true;
                    }
                }
            }
            return s == "Yes";
        }

        internal override object GetDefValue()
        {
            return false;
        }

        internal override object ParseValue(object value)
        {
            return ParseValue(value, false);
        }

        internal override bool ConvertImportedValue(IList<string> importedValue, out object value)
        {
            value = null;
            // Only one imported string is accepted; any other count returns false and leaves value
            // null.
            if (importedValue.Count != 1)
                return false;
            value = ParseValue(importedValue[0], true);
            return true;
        }

        internal override void SetValueProp(object value)
        {
            SetValue(value);
        }

        public WidgetAnnotation Widget
        {
            get
            {
                // Reading this property can add a widget, so it changes Widgets when none exist.
                if (Widgets.Count <= 0)
                {
                    var widget = new WidgetAnnotation();
                    widget.Border.Style = BorderStyle.Solid;
                    Widgets.Add(widget);
                }
                return Widgets[0];
            }
        }

        public bool Value
        {
            // A stored value that is not a bool, such as null, reads as false.
            get { return base.Value is bool b && b; }
            set
            {
                // Assigning the current value returns early without touching base.Value.
                if (Value == value)
                    return;
                base.Value = value;
            }
        }

        public bool DefaultValue
        {
            get { return base.DefaultValue is bool b && b; }
            set { base.DefaultValue = value; }
        }
    }
}
