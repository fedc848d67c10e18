/*
 * Edits a pivot filter made of two conditions, each an operator plus a parameter, joined by AND or
 * OR. After the template is applied, the parts are wired to handlers and Initialize loads the
 * Filter's state into the combo boxes, text boxes and radio buttons. Setting Filter later runs
 * Initialize again. Each user change is written straight into Filter: an operator on selection, a
 * parameter when its text box loses focus, and the join on radio clicks. OK and Cancel set
 * DialogResult on the enclosing window, so the filter already holds the edits when the dialog
 * closes.
 */
#nullable disable
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using C1.WPF.Core;
using C1.FlexPivot;

namespace C1.WPF.Pivot
{
    using Grid = System.Windows.Controls.Grid;

    [TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = BtnAndElementName, Type = typeof(RadioButton))]
    [TemplatePart(Name = BtnOrElementName, Type = typeof(RadioButton))]
    [TemplatePart(Name = CmbOption1ElementName, Type = typeof(ComboBox))]
    [TemplatePart(Name = CmbOption2ElementName, Type = typeof(ComboBox))]
    [TemplatePart(Name = TxtParam1ElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = TxtParam2ElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = BtnOkElementName, Type = typeof(Button))]
    [TemplatePart(Name = BtnCancelElementName, Type = typeof(Button))]
    public partial class CustomFilterEditor : Control
    {
        #region Private Members

        private string _txtConditions;
        private Brush _tbBack;

        #endregion //Private Members

        #region Constructor

        static CustomFilterEditor()
        {
            // Points the default style key at this type, so the theme style for CustomFilterEditor
            // supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomFilterEditor), new FrameworkPropertyMetadata(typeof(CustomFilterEditor)));
        }

        #endregion //Constructor

        #region OnTemplate Helpers
        
        private void OnAfterApplyTemplate()
        {
            _txtConditions = C1.WPF.Pivot.Resources.Resources.Conditions;
            // The first text box's normal background is saved so the LostFocus handler can restore
            // it after an error colour; both text boxes are reset to this one brush.
            _tbBack = _elementTxtParam1.Background;

            _elementBtnOk.Click += _btnOK_Click;
            _elementBtnCancel.Click += _btnCancel_Click;
            _elementCmbOption1.SelectionChanged += _cmbOp_SelectionChanged;
            _elementCmbOption2.SelectionChanged += _cmbOp_SelectionChanged;
            _elementTxtParam1.LostFocus += _txtParm_LostFocus;
            _elementTxtParam2.LostFocus += _txtParm_LostFocus;
            _elementBtnAnd.Click += _btnAnd_Click;
            // Both radio buttons share one handler, which reads only BtnAnd.
            _elementBtnOr.Click += _btnAnd_Click;

            Initialize();
        }

        private void Initialize()
        {
            // Needs both the template (BtnAnd is set only after the parts are found) and a Filter;
            // whichever of the two arrives second triggers the full load.
            if (_elementBtnAnd != null && Filter != null)
            {
                _elementBtnAnd.IsChecked = Filter.AndConditions;
                _elementBtnOr.IsChecked = !Filter.AndConditions;

                // filter 1
                InitializeCondition(Filter.Condition1, _elementCmbOption1, _elementTxtParam1);

                // filter 2
                InitializeCondition(Filter.Condition2, _elementCmbOption2, _elementTxtParam2);
            }

        }

        private void InitializeCondition(FilterCondition cond, ComboBox cmb, TextBox tb)
        {
            // If an item was selected, clearing raises SelectionChanged with index -1, which the
            // handler ignores.
            cmb.Items.Clear();

            // The condition names are indexed by each operator's integer value, so the resource
            // needs an entry for every value. Items are added in enumeration order, and the
            // selection handler casts the item index back to an operator, so the round trip holds
            // only while operator values run 0, 1, 2… in the order Util.GetEnumValues returns
            // them.
            string[] conditions = _txtConditions.Split('|');
            foreach (ConditionOperator op in Util.GetEnumValues(typeof(ConditionOperator)))
            {
                var condition = conditions[(int)op].Trim();

                cmb.Items.Add(condition);

                if (op == cond.Operator)
                {
                    // Selecting here raises SelectionChanged, which, while the control is enabled,
                    // writes the same operator back and enables or disables the parameter box to
                    // match.
                    cmb.SelectedIndex = cmb.Items.Count - 1;
                }
            }

            // A null parameter shows as empty text, which matches the null that LostFocus stores
            // for empty text.
            tb.Text = (cond.Parameter == null) ? string.Empty : cond.Parameter.ToString();
        }
        #endregion // OnTemplate Helpers

        #region Event Handllers

        private void _cmbOp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while the control is disabled, and until both the template and the Filter
            // are present.
            if (IsEnabled && _elementBtnAnd != null && Filter != null)
            {
                var cmb = sender as ComboBox;
                // Index -1 occurs while the list is being cleared or has no selection.
                if (cmb.SelectedIndex < 0)
                {
                    return;
                }
                var op = (ConditionOperator)cmb.SelectedIndex;

                if (cmb == _elementCmbOption1)
                {
                    Filter.Condition1.Operator = op;
                    // The operator with value 0 takes no parameter, so its text box is disabled.
                    _elementTxtParam1.IsEnabled = op != default(ConditionOperator);
                }
                else if (cmb == _elementCmbOption2)
                {
                    Filter.Condition2.Operator = op;
                    _elementTxtParam2.IsEnabled = op != default(ConditionOperator);
                }
            }
        }

        private void _txtParm_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            try
            {
                // Empty text sets the parameter to null; otherwise the text is converted to the
                // field's type using the current UI culture. For example, "12" becomes the Int32
                // 12 for an Int32 field, while "abc" throws and is handled in the catch block.
                object value = tb.Text.Length > 0 ? Convert.ChangeType(tb.Text, Util.GetTypeCode(Filter.Field.Type), CultureInfo.CurrentUICulture) : null;
                
                if (tb == _elementTxtParam1)
                {
                    Filter.Condition1.Parameter = value;
                }
                else if (tb == _elementTxtParam2)
                {
                    Filter.Condition2.Parameter = value;
                }

                // On success, any earlier error tooltip is cleared and the saved background is
                // restored.
                ToolTipService.SetToolTip(tb, string.Empty);
                tb.Background = _tbBack;
            }
            catch (Exception ex)
            {
                // The exception message becomes the tooltip, focus returns to the box and it gets
                // the error brush. The condition keeps its previous parameter, because the
                // assignment never ran.
                ToolTipService.SetToolTip(tb, ex.Message);
                tb.Focus();
                tb.Background = Util.ErrorBrush;
            }
        }

        private void _btnAnd_Click(object sender, RoutedEventArgs e)
        {
            // Reads BtnAnd whichever button was clicked, so AndConditions always follows BtnAnd's
            // checked state.
            Filter.AndConditions = _elementBtnAnd.IsChecked.Value;
        }

        private void _btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the enclosing window when it was shown with ShowDialog.
            // Cancel sets false the same way but does not undo edits already written to the
            // filter.
            Util.FindAncestorOrSelf<Window>(this).DialogResult = true;
        }

        private void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Util.FindAncestorOrSelf<Window>(this).DialogResult = false;
        }
        #endregion //Event Handlers

        #region Properties

        #region Filter

        /// <summary>
        /// Gets or sets the <see cref="C1FlexPivotFilter"/> to edit.
        /// </summary>
        public C1FlexPivotFilter Filter
        {
            get { return (C1FlexPivotFilter)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        /// <summary>
        /// Identifies the Filter dependency property.
        /// </summary>
        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(C1FlexPivotFilter), typeof(CustomFilterEditor),
            new PropertyMetadata(new PropertyChangedCallback(OnFilterPropertyChanged)));

        private void OnFilterChanged(C1FlexPivotFilter oldValue)
        {
            // Reloads the controls from the new filter; Initialize does nothing until the template
            // parts exist.
            Initialize();
        }

        private static void OnFilterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as CustomFilterEditor;
            var oldValue = (C1FlexPivotFilter)e.OldValue;
            ctrl.OnFilterChanged(oldValue);
        }
        #endregion //Filter

        #endregion //Properties
    }

    public partial class CustomFilterEditor
    {
        internal Grid _elementRoot;
        internal const string RootElementName = "Root";
        internal RadioButton _elementBtnAnd;
        internal const string BtnAndElementName = "BtnAnd";
        internal RadioButton _elementBtnOr;
        internal const string BtnOrElementName = "BtnOr";
        internal ComboBox _elementCmbOption1;
        internal const string CmbOption1ElementName = "CmbOption1";
        internal ComboBox _elementCmbOption2;
        internal const string CmbOption2ElementName = "CmbOption2";
        internal TextBox _elementTxtParam1;
        internal const string TxtParam1ElementName = "TxtParam1";
        internal TextBox _elementTxtParam2;
        internal const string TxtParam2ElementName = "TxtParam2";
        internal Button _elementBtnOk;
        internal const string BtnOkElementName = "BtnOk";
        internal Button _elementBtnCancel;
        internal const string BtnCancelElementName = "BtnCancel";

        /// <summary>
        /// Every part is required. Handlers are attached and the filter is loaded only when no part
        /// is missing; a missing part throws, except at design time or when no template is set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            String errors = string.Empty;
            base.OnApplyTemplate();

            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            _elementBtnAnd = GetTemplateChild<RadioButton>(BtnAndElementName, true, ref errors);
            _elementBtnOr = GetTemplateChild<RadioButton>(BtnOrElementName, true, ref errors);
            _elementCmbOption1 = GetTemplateChild<ComboBox>(CmbOption1ElementName, true, ref errors);
            _elementCmbOption2 = GetTemplateChild<ComboBox>(CmbOption2ElementName, true, ref errors);
            _elementTxtParam1 = GetTemplateChild<TextBox>(TxtParam1ElementName, true, ref errors);
            _elementTxtParam2 = GetTemplateChild<TextBox>(TxtParam2ElementName, true, ref errors);
            _elementBtnOk = GetTemplateChild<Button>(BtnOkElementName, true, ref errors);
            _elementBtnCancel = GetTemplateChild<Button>(BtnCancelElementName, true, ref errors);

            if (!string.IsNullOrEmpty(errors))
            {
                if (Template == null)
                    return;
                if (!this.IsDesignTime())
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to {0}.\nDetails: {1}", "CustomFilterEditor", errors));
                }
            }
            else
            {
                OnAfterApplyTemplate();
            }
        }

        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // The as-cast yields null for an absent or mistyped part; the error text for that case
            // is left to VerifyTemplateChild.
            var result = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, result, required, ref errors);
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
            return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
