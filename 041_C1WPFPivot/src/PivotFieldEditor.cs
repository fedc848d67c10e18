/*
 * Presents a templated editor for one pivot field's filter, number or date format, subtotal
 * function, weight field and caption, and writes the choices back to the field when OK is clicked.
 * The field comes from the constructor and must be set before the template is applied, because
 * Initialize reads it once the template parts exist. Initialize returns without doing anything
 * until those parts are found, so the controls are filled only after OnApplyTemplate finds every
 * part and calls OnAfterApplyTemplate. The filter is edited on a clone, and nothing reaches the
 * field until OK copies every value back inside one engine update batch.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using C1.FlexPivot;
using C1.FlexPivot.Internal;
using C1.WPF.Pivot.Resources;
using Key = System.Windows.Input.Key;
using C1.WPF.Core;

namespace C1.WPF.Pivot
{
	using Grid = System.Windows.Controls.Grid;

	[TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = FilterEditorElementName, Type = typeof(PivotFilterEditor))]
    [TemplatePart(Name = FormatEditorElementName, Type = typeof(C1FormatEditor))]
    [TemplatePart(Name = CmbWeightElementName, Type = typeof(ComboBox))]
    [TemplatePart(Name = TabElementName, Type = typeof(C1.WPF.TabControl.C1TabControl))]
    [TemplatePart(Name = TabFormatElementName, Type = typeof(C1.WPF.TabControl.C1TabItem))]
    [TemplatePart(Name = TabFilterElementName, Type = typeof(C1.WPF.TabControl.C1TabItem))]
    [TemplatePart(Name = ListSubtotalElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = BtnOkElementName, Type = typeof(Button))]
    [TemplatePart(Name = BtnCancelElementName, Type = typeof(Button))]
    [TemplatePart(Name = CaptionBoxElementName, Type = typeof(TextBox))]
    public partial class PivotFieldEditor : System.Windows.Controls.Control
    {
        C1FlexPivotField _field;
        /// <summary>
        /// Maps each trimmed subtotal display text to its Subtotal value, so the OK handler can
        /// turn the selected list text back into an enum value.
        /// </summary>
        Dictionary<String, Subtotal> _subtotals = new Dictionary<string, Subtotal>();
        string _txtSubtotals, _txtNone;

        static PivotFieldEditor()
        {
            // Points the default style key at this type so its default template is found and
            // applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PivotFieldEditor), new FrameworkPropertyMetadata(typeof(PivotFieldEditor)));
        }

        public PivotFieldEditor()
        {
        }

        public PivotFieldEditor(C1FlexPivotField field) : this()
        {
            _field = field;
            // Template parts are still null here, so Initialize returns at its guard, and the
            // controls are filled later from OnAfterApplyTemplate.
            Initialize();
        }

        private void OnAfterApplyTemplate()
        {
            // Both strings must be loaded before Initialize runs, because it splits _txtSubtotals.
            _txtSubtotals = C1.WPF.Pivot.Resources.Resources.SubtotalFuncs;
            _txtNone = C1.WPF.Pivot.Resources.Resources.None;
            _elementBtnOk.Click += _btnOK_Click;
            _elementBtnCancel.Click += _btnCancel_Click;
            // Weight items are KeyValuePairs, so SelectedValue gives the field name and the box
            // shows the caption.
            _elementCmbWeight.SelectedValuePath = "Key";
            _elementCmbWeight.DisplayMemberPath = "Value";
            Initialize();
        }

        private void Initialize()
        {
            if (_elementFilterEditor != null)
            {
                // Works on a clone so that Cancel leaves the field's filter untouched.
                _elementFilterEditor.Filter = _field.Filter.Clone();

                var code = Util.GetTypeCode(_field.Type);
                // The Format tab stays only for numeric or DateTime types that are not enums;
                // otherwise it is removed.
                if ((Types.IsNumeric(_field.Type) || code == TypeCode.DateTime) && _field.Type.BaseType != typeof(Enum))
                {
                    _elementFormatEditor.TypeCode = code;
                    _elementFormatEditor.Format = _field.Format;
                }
                else
                {
                    _elementTab.Items.Remove(_elementTabFormat);
                }

                // Entries are separated by '|' and picked by each Subtotal's integer value, so
                // their order must match the enum; for example, Count uses the entry at
                // (int)Subtotal.Count.
                var funcs = _txtSubtotals.Split('|');
                if (Types.IsNumeric(_field.Type) && _field.Type.BaseType != typeof(Enum))
                {
                    foreach (Subtotal val in Util.GetEnumValues(typeof(Subtotal)))
                    {
                        string key = funcs[(int)val].Trim();
                        _subtotals[key] = val;
                    }
                }
                else
                {
                    // Non-numeric fields are offered only Count.
                    Subtotal val = Subtotal.Count;
                    string key = funcs[(int)val].Trim();
                    _subtotals[key] = val;
                }
                
                _elementListSubtotal.Items.Clear();
                foreach (string item in _subtotals.Keys)
                {
                    _elementListSubtotal.Items.Add(item);
                    // If no entry matches the field's current subtotal, nothing is selected.
                    if (_subtotals[item] == _field.Subtotal)
                    {
                        _elementListSubtotal.SelectedItem = item;
                    }
                }

                _elementCmbWeight.Items.Clear();
                // The "None" entry's key is the None text, which the OK handler normally does not
                // find among field names, so the weight field becomes null.
                _elementCmbWeight.Items.Add(new KeyValuePair<string, string>(_txtNone, _txtNone));
                _elementCmbWeight.SelectedIndex = 0;

                foreach (var fld in _field.FlexPivotEngine.Fields)
                {
                    // Only other numeric fields can act as the weight.
                    if (fld != _field && Types.IsNumeric(fld.Type))
                    {
                        _elementCmbWeight.Items.Add(new KeyValuePair<string, string>(fld.Name, fld.Caption));
                        if (_field.WeightField == fld)
                        {
                            _elementCmbWeight.SelectedIndex = _elementCmbWeight.Items.Count - 1;
                        }
                    }
                }

                _elementCaptionBox.Text = _field.GetCaption();
            }
        }

        private void _btnOK_Click(object sender, RoutedEventArgs e)
        {
            Util.FindAncestorOrSelf<Window>(sender as FrameworkElement).Close();

            C1.FlexPivot.C1FlexPivotEngine engine = _field.FlexPivotEngine;
            // Batches every change so the engine refreshes once, at EndUpdate.
            engine.BeginUpdate();

            _field.Filter.Copy(_elementFilterEditor.Filter);

            _field.Format = _elementFormatEditor.Format;

            Subtotal subtotal;
            // TryGetValue leaves the subtotal unchanged if the selected text is not a known key.
            if (_subtotals.TryGetValue(_elementListSubtotal.SelectedItem.ToString(), out subtotal))
            {
                _field.Subtotal = subtotal;
            }

            var index = engine.Fields.IndexOf(_elementCmbWeight.SelectedValue.ToString());
            _field.WeightField = index > -1 ? engine.Fields[index] : null;

            var caption = _elementCaptionBox.Text;
            // An empty caption, or one equal to the field name, is stored as null so that no
            // custom caption is kept.
            _field.Caption = !(string.IsNullOrEmpty(caption) || caption == _field.Name) ? caption : null;

            engine.EndUpdate();
        }

        private void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything, and the cloned filter is discarded.
            Util.FindAncestorOrSelf<Window>(sender as FrameworkElement).Close();
        }
    }
}
