/*
 * Lets the user pick a display format string for a numeric or DateTime column and shows a live
 * preview of it. When the control loads, the template is applied, the format list is filled for
 * the current TypeCode, and the controls are set from the current Format. Edits in the list, the
 * decimals box, the thousands check box or the custom text are written back to Format, and the
 * sample is redrawn. Every write to Format runs OnFormatChanged, which calls UpdateUIFormat, so
 * the controls are re-synchronized from the stored format after each edit. Input handlers are
 * attached only after OnApplyTemplate has found every required part.
 */
#nullable disable
using C1.WPF.Core;
using C1.WPF.Input;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace C1.WPF.Pivot
{
    using Grid = System.Windows.Controls.Grid;

    [TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = ListFormatsElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = ChkThousandElementName, Type = typeof(CheckBox))]
    [TemplatePart(Name = NumDecElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = TxtCustomElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = LblSampleElementName, Type = typeof(TextBlock))]
    [TemplatePart(Name = PDecimalsElementName, Type = typeof(Panel))]
    [TemplatePart(Name = PCustomElementName, Type = typeof(Panel))]
    public partial class C1FormatEditor : Control
    {
        #region Private members

        /// <summary>
        /// Defines available formats for numeric types (number, currency, percent, scientific, custom)
        /// </summary>
        private string _txtNumberFormats;

        /// <summary>
        /// Defines available formats for DateTime type 
        /// </summary>
        private string _txtDateFormats;

        /// <summary>
        /// Defines the message to show as the sample when the entered format is invalid
        /// </summary>
        private string _txtInvalidFormat;

        /// <summary>
        /// A value used to update the sample format text
        /// </summary>
        private IFormattable _sampleValue = 1234.56789;

        /// <summary>
        /// Default culture to be used
        /// </summary>
        private static CultureInfo _ci = CultureInfo.CurrentUICulture;

        #endregion

        #region Constructor

        static C1FormatEditor()
        {
            // Points the default style key at this type, so WPF takes the control's template from
            // the theme style registered for C1FormatEditor.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(C1FormatEditor), new FrameworkPropertyMetadata(typeof(C1FormatEditor)));
        }

        public C1FormatEditor()
        {
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues()
        {
            // The constructor only subscribes to Loaded; filling the list and selecting the format
            // wait until then, when the template parts can exist.
            Loaded += C1FormatEditor_Loaded;
        }
        #endregion

        #region OnTemplate

        /// <summary>
        /// Runs only after OnApplyTemplate found every part, so the element fields used here are
        /// non-null. The pipe-separated format lists and the invalid-format message come from
        /// resource strings. The handlers attached here are the only path from user input back to
        /// Format.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
            _txtNumberFormats = C1.WPF.Pivot.Resources.Resources.NumberFormats;
            _txtDateFormats = C1.WPF.Pivot.Resources.Resources.DateFormats;
            _txtInvalidFormat = C1.WPF.Pivot.Resources.Resources.InvalidFormat;
            _elementTxtCustom.TextChanged += _txtCustom_TextChanged;
            _elementNumDec.ValueChanged += _numDec_ValueChanged;
            _elementChkThousand.Click += _chkThousand_Click;
            _elementListFormats.SelectionChanged += _lstFormats_SelectionChanged;
        }

        private void C1FormatEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // ApplyTemplate builds the visual tree if it was not built yet, so the parts exist
            // before use. UpdateUIType must run before UpdateUIFormat, because UpdateUIFormat
            // selects an index in the list that UpdateUIType fills.
            ApplyTemplate();

            UpdateUIType();
            UpdateUIFormat();
        }

        private void UpdateUIType()
        {
            // Returns while the template parts are not yet available, for example when TypeCode is
            // set before the control loads; the Loaded handler repeats this work later.
            if (_elementListFormats == null) return;

            // Because the list is cleared first, a TypeCode that is neither numeric nor DateTime
            // leaves the list empty, and _sampleValue keeps its previous value.
            _elementListFormats.Items.Clear();

            if (IsNumeric(TypeCode))
            {
                // Each pipe-separated segment becomes one list entry, in order. The list index is
                // what NumericFormat.Parse returns and NumericFormat.Build takes, and index 4 is
                // handled as the custom entry.
                foreach (string f in _txtNumberFormats.Split('|'))
                {
                    _elementListFormats.Items.Add(f);
                }
                _sampleValue = 1234.56789;
            }
            else if (TypeCode == TypeCode.DateTime)
            {
                // For dates, the selection handler and UpdateUIFormat treat the last entry as the
                // custom choice.
                foreach (string f in _txtDateFormats.Split('|'))
                {
                    _elementListFormats.Items.Add(f);
                }
                // DateTime.Today gives the preview the current date with a midnight time.
                _sampleValue = DateTime.Today;
            }
        }

        private void UpdateUIFormat()
        {
            if (_elementListFormats == null) return;

            if (IsNumeric(TypeCode))
            {
                string current = Format;
                bool? thousands;
                int digits;
                // Parse maps the stored format to a list index, a thousands flag and a count of
                // decimal digits. When the flag comes back without a value, the check box keeps
                // its current state.
                int index = NumericFormat.Parse(current, out thousands, out digits);
                _elementListFormats.SelectedIndex = index;
                if (thousands.HasValue)
                {
                    _elementChkThousand.IsChecked = thousands;
                }
                // Indexes below 4 are the standard formats, driven by the decimals box; any other
                // index shows the raw format in the custom text box.
                if (index < 4)
                {
                    _elementNumDec.Value = digits;
                }
                else
                {
                    _elementTxtCustom.Text = current;
                }
            }
            else if (TypeCode == TypeCode.DateTime)
            {
                // The stored format is matched against the list entries as a whole string. A
                // format that matches no entry is put into the custom text box, and the last
                // (custom) entry is selected.
                int index = _elementListFormats.Items.IndexOf(Format);

                if (index > -1)
                {
                    _elementListFormats.SelectedIndex = index;
                }
                else
                {
                    _elementTxtCustom.Text = Format;
                    _elementListFormats.SelectedIndex = _elementListFormats.Items.Count - 1;
                }
            }
        }

        private void UpdateSample()
        {
            try
            {
                // Formats the sample with the stored Format and the culture held in _ci. For
                // example, Format "N2" on the numeric sample 1234.56789 gives 1,234.57 under a
                // culture with comma grouping and a period as the decimal mark.
                _elementLblSample.Text = _sampleValue.ToString(Format, _ci);
            }
            catch
            {
                // Any exception from ToString, such as a FormatException for a bad pattern, shows
                // the invalid-format message in the sample label instead of propagating.
                _elementLblSample.Text = _txtInvalidFormat;
            }
        }

        #endregion // OnTemplate

        #region Helpers

        /// <summary>
        /// Builds the format string from the standard-format controls (see <see cref="NumericFormat.Build"/>). The custom
        /// index (4) does nothing here, because TextChanged sets Format directly for it.
        /// </summary>
        private void UpdateNumericFormat()
        {
            // Expects the check box to hold true or false, since IsChecked.Value is read. When
            // Build returns null, Format is left unchanged.
            string format = NumericFormat.Build(_elementListFormats.SelectedIndex, _elementChkThousand.IsChecked.Value, _elementNumDec.Value);
            if (format != null)
            {
                Format = format;
            }
        }

        private static bool IsNumeric(TypeCode t)
        {
            // Covers the eleven integer and floating-point type codes; Char, Boolean, String and
            // DateTime count as non-numeric here.
            if (t == TypeCode.SByte || t == TypeCode.Byte || t == TypeCode.Int16 || t == TypeCode.Int32 || t == TypeCode.Int64 || t == TypeCode.UInt16 || t == TypeCode.UInt32 || t == TypeCode.UInt64 || t == TypeCode.Single || t == TypeCode.Double || t == TypeCode.Decimal)
            {
                return true;
            }
            return false;
        }

        #endregion //Helpers

        #region Event Handlers

        private void _txtCustom_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing Format re-enters UpdateUIFormat through the property callback before the
            // sample is redrawn.
            Format = _elementTxtCustom.Text;
            UpdateSample();
        }

        private void _numDec_ValueChanged(object sender, PropertyChangedEventArgs<double> e)
        {
            // Both the decimals box and the thousands check box rebuild the format from all of the
            // standard controls, so either change yields a complete format string.
            UpdateNumericFormat();
            UpdateSample();
        }

        private void _chkThousand_Click(object sender, RoutedEventArgs e)
        {
            UpdateNumericFormat();
            UpdateSample();
        }

        private void _lstFormats_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsNumeric(TypeCode))
            {
                // The custom selection hides the decimals and thousands controls and takes the
                // format as typed in the custom text box.
                if (_elementListFormats.SelectedIndex == 4) //Custom
                {
                    _elementPDecimals.Visibility = Visibility.Collapsed;
                    _elementChkThousand.Visibility = Visibility.Collapsed;
                    Format = _elementTxtCustom.Text;
                    _elementPCustom.Visibility = Visibility.Visible;
                }
                else
                {
                    _elementPDecimals.Visibility = Visibility.Visible;
                    _elementPCustom.Visibility = Visibility.Collapsed;
                    // The thousands check box is shown only for the first standard format; the
                    // other standard formats hide it.
                    _elementChkThousand.Visibility = _elementListFormats.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
                    UpdateNumericFormat();
                    _elementPCustom.Visibility = Visibility.Collapsed;
                }
            }
            else if (TypeCode == TypeCode.DateTime)
            {
                _elementPDecimals.Visibility = Visibility.Collapsed;
                _elementChkThousand.Visibility = Visibility.Collapsed;

                // The last date entry is the custom choice and reads its format from the text box;
                // the text of any other entry is itself the format string.
                if (_elementListFormats.SelectedIndex == _elementListFormats.Items.Count - 1)
                {
                    Format = _elementTxtCustom.Text;
                    _elementPCustom.Visibility = Visibility.Visible;
                }
                else
                {
                    Format = _elementListFormats.SelectedItem.ToString();
                    _elementPCustom.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // No editing panel is shown for any other type; the sample is still refreshed
                // below.
                _elementPDecimals.Visibility = Visibility.Collapsed;
                _elementPCustom.Visibility = Visibility.Collapsed;
                _elementChkThousand.Visibility = Visibility.Collapsed;
            }

            // Runs for every branch; for a type with no list, the sample shows whatever Format and
            // _sampleValue already hold.
            UpdateSample();
        }

        #endregion

        #region Handling DependencyPropertyChanged

        private void OnFormatChanged(string oldValue)
        {
            // Every Format change comes through here, whether set from outside or by this
            // control's own handlers.
            UpdateUIFormat();
        }

        private void OnTypeCodeChanged(TypeCode oldValue)
        {
            // A new TypeCode refills the list first and then re-selects from the current Format,
            // because the selection needs the new entries.
            UpdateUIType();
            UpdateUIFormat();
        }

        #endregion //Handling DependencyPropertyChanged

        #region Public Properties

        /// <summary>
        /// Gets or sets the TypeCode of the column that this format editor is applied to.
        /// </summary>
        public TypeCode TypeCode
        {
            get { return (TypeCode)GetValue(TypeCodeProperty); }
            set { SetValue(TypeCodeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TypeCode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TypeCodeProperty =
            DependencyProperty.Register("TypeCode", typeof(TypeCode), typeof(C1FormatEditor),
                new PropertyMetadata(TypeCode.Empty, new PropertyChangedCallback(OnTypeCodePropertyChanged)));

        private static void OnTypeCodePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1FormatEditor;
            var oldValue = (TypeCode)e.OldValue;
            ctrl.OnTypeCodeChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the current format.
        /// </summary>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Format"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(string), typeof(C1FormatEditor),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnFormatPropertyChanged)));

        private static void OnFormatPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as C1FormatEditor;
            var oldValue = (string)e.OldValue;
            ctrl.OnFormatChanged(oldValue);
        }

        #endregion //Public Properties
    }

    public partial class C1FormatEditor
    {
        internal Grid _elementRoot;
        internal const string RootElementName = "Root";
        internal ListBox _elementListFormats;
        internal const string ListFormatsElementName = "ListFormats";
        internal CheckBox _elementChkThousand;
        internal const string ChkThousandElementName = "ChkThousand";
        internal C1NumericBox _elementNumDec;
        internal const string NumDecElementName = "NumDec";
        internal TextBox _elementTxtCustom;
        internal const string TxtCustomElementName = "TxtCustom";
        internal TextBlock _elementLblSample;
        internal const string LblSampleElementName = "LblSample";
        internal Panel _elementPDecimals;
        internal const string PDecimalsElementName = "PDecimals";
        internal Panel _elementPCustom;
        internal const string PCustomElementName = "PCustom";

        /// <summary>
        /// Each part is looked up by name and checked, and any problem adds text to errors. If
        /// errors were recorded, the method returns quietly when no template is set, does not throw
        /// at design time, and throws otherwise. Handlers are wired only when no error was
        /// recorded.
        /// </summary>
        public override void OnApplyTemplate()
        {
            String errors = string.Empty;
            base.OnApplyTemplate();

            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            _elementListFormats = GetTemplateChild<ListBox>(ListFormatsElementName, true, ref errors);
            _elementChkThousand = GetTemplateChild<CheckBox>(ChkThousandElementName, true, ref errors);
            _elementNumDec = GetTemplateChild<C1NumericBox>(NumDecElementName, true, ref errors);
            _elementTxtCustom = GetTemplateChild<TextBox>(TxtCustomElementName, true, ref errors);
            _elementLblSample = GetTemplateChild<TextBlock>(LblSampleElementName, true, ref errors);
            _elementPDecimals = GetTemplateChild<Panel>(PDecimalsElementName, true, ref errors);
            _elementPCustom = GetTemplateChild<Panel>(PCustomElementName, true, ref errors);

            if (!string.IsNullOrEmpty(errors))
            {
                if (Template == null)
                    return;
                if (!this.IsDesignTime())
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to {0}.\nDetails: {1}", "C1FormatEditor", errors));
                }
            }
            else
            {
                OnAfterApplyTemplate();
            }
        }

        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            var result = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, result, required, ref errors);
            // The as-cast yields null when the element is absent or of another type; the error
            // text for that case is left to VerifyTemplateChild.
            return result as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            // Looks the name up in the root element's own resource dictionary rather than among
            // the template's named parts.
            object result = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, result, required, ref errors);
            return result as T;
        }

        private static System.Windows.Media.Animation.Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            // Typed shortcut for fetching Storyboard resources.
            return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
