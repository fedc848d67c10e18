using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Globalization;
using C1.WPF.Menu;

namespace C1.WPF.Pivot
{
    using Grid = System.Windows.Controls.Grid;

    [TemplatePart(Name = "Root", Type = typeof(Grid))]
    [TemplatePart(Name = "ListValues", Type = typeof(ListBox))]
    [TemplatePart(Name = "ToolStrip", Type = typeof(C1Menu))]
    [TemplatePart(Name = "MnuFilter", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuEquals", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuDoesNotEqual", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuBeginsWith", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuEndsWith", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuContains", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuDoesNotContain", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuGreater", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuGreaterOrEqual", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuLess", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuLessOrEqual", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuBetween", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuClear", Type = typeof(C1MenuItem))]
    [TemplatePart(Name = "MnuSeparator2", Type = typeof(C1MenuSeparator))]
    [TemplatePart(Name = "MnuSeparator3", Type = typeof(C1MenuSeparator))]
    [TemplatePart(Name = "ChkSelectAll", Type = typeof(CheckBox))]
    public partial class PivotFilterEditor : Control
    {
        /// <summary>
        ///  Use this reference to access the root element of the template in code.
        /// </summary>
        internal Grid _elementRoot;
        /// <summary>
        /// Each constant must match the x:Name of the part in the control template; a renamed part
        /// is reported as missing when the template is applied.
        /// </summary>
        internal const string RootElementName = "Root";

        /// <summary>
        ///  Use this reference to access the ListValues element of the template in code.
        /// </summary>
        internal ListBox _elementListValues;
        internal const string ListValuesElementName = "ListValues";

        /// <summary>
        ///  Use this reference to access the ToolStrip element of the template in code.
        /// </summary>
        internal C1Menu _elementToolStrip;
        internal const string ToolStripElementName = "ToolStrip";

        /// <summary>
        ///  Use this reference to access the MnuFilter element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuFilter;
        internal const string MnuFilterElementName = "MnuFilter";

        /// <summary>
        ///  Use this reference to access the MnuEquals element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuEquals;
        internal const string MnuEqualsElementName = "MnuEquals";

        /// <summary>
        ///  Use this reference to access the MnuDoesNotEqual element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuDoesNotEqual;
        internal const string MnuDoesNotEqualElementName = "MnuDoesNotEqual";

        /// <summary>
        ///  Use this reference to access the MnuBeginsWith element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuBeginsWith;
        internal const string MnuBeginsWithElementName = "MnuBeginsWith";

        /// <summary>
        ///  Use this reference to access the MnuEndsWith element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuEndsWith;
        internal const string MnuEndsWithElementName = "MnuEndsWith";

        /// <summary>
        ///  Use this reference to access the MnuContains element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuContains;
        internal const string MnuContainsElementName = "MnuContains";

        /// <summary>
        ///  Use this reference to access the MnuDoesNotContain element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuDoesNotContain;
        internal const string MnuDoesNotContainElementName = "MnuDoesNotContain";

        /// <summary>
        ///  Use this reference to access the MnuGreater element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuGreater;
        internal const string MnuGreaterElementName = "MnuGreater";

        /// <summary>
        ///  Use this reference to access the MnuGreaterOrEqual element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuGreaterOrEqual;
        internal const string MnuGreaterOrEqualElementName = "MnuGreaterOrEqual";

        /// <summary>
        ///  Use this reference to access the MnuLess element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuLess;
        internal const string MnuLessElementName = "MnuLess";

        /// <summary>
        ///  Use this reference to access the MnuLessOrEqual element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuLessOrEqual;
        internal const string MnuLessOrEqualElementName = "MnuLessOrEqual";

        /// <summary>
        ///  Use this reference to access the MnuBetween element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuBetween;
        internal const string MnuBetweenElementName = "MnuBetween";

        /// <summary>
        ///  Use this reference to access the MnuClear element of the template in code.
        /// </summary>
        internal C1MenuItem _elementMnuClear;
        internal const string MnuClearElementName = "MnuClear";

        /// <summary>
        ///  Use this reference to access the MnuSeparator2 element of the template in code.
        /// </summary>
        internal C1MenuSeparator _elementMnuSeparator2;
        internal const string MnuSeparator2ElementName = "MnuSeparator2";

        /// <summary>
        ///  Use this reference to access the MnuSeparator3 element of the template in code.
        /// </summary>
        internal C1MenuSeparator _elementMnuSeparator3;
        internal const string MnuSeparator3ElementName = "MnuSeparator3";

        /// <summary>
        ///  Use this reference to access the ChkSelectAll element of the template in code.
        /// </summary>
        internal CheckBox _elementChkSelectAll;
        internal const string ChkSelectAllElementName = "ChkSelectAll";

        /// <summary>
        /// Points the default style key at this type so the control picks its template from its own
        /// theme style rather than from Control.
        /// </summary>
        static PivotFilterEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PivotFilterEditor), new FrameworkPropertyMetadata(typeof(PivotFilterEditor)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PivotFilterEditor"/> class.
        /// </summary>
        public PivotFilterEditor()
        {
            // Only subscribes to Loaded here; template parts are not available until
            // OnApplyTemplate.
            SetCustomDefaultValues();
        }

        public override void OnApplyTemplate() {
            // Each failed lookup appends its message here; an empty string after all lookups means
            // every part was found with the right type.
            string errors = string.Empty;
            base.OnApplyTemplate();
            // All parts are required: a missing one or one of the wrong type is recorded in errors
            // instead of throwing at once, so one exception can list every problem.
            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            _elementListValues = GetTemplateChild<ListBox>(ListValuesElementName, true, ref errors);
            _elementToolStrip = GetTemplateChild<C1Menu>(ToolStripElementName, true, ref errors);
            _elementMnuFilter = GetTemplateChild<C1MenuItem>(MnuFilterElementName, true, ref errors);
            _elementMnuEquals = GetTemplateChild<C1MenuItem>(MnuEqualsElementName, true, ref errors);
            _elementMnuDoesNotEqual = GetTemplateChild<C1MenuItem>(MnuDoesNotEqualElementName, true, ref errors);
            _elementMnuBeginsWith = GetTemplateChild<C1MenuItem>(MnuBeginsWithElementName, true, ref errors);
            _elementMnuEndsWith = GetTemplateChild<C1MenuItem>(MnuEndsWithElementName, true, ref errors);
            _elementMnuContains = GetTemplateChild<C1MenuItem>(MnuContainsElementName, true, ref errors);
            _elementMnuDoesNotContain = GetTemplateChild<C1MenuItem>(MnuDoesNotContainElementName, true, ref errors);
            _elementMnuGreater = GetTemplateChild<C1MenuItem>(MnuGreaterElementName, true, ref errors);
            _elementMnuGreaterOrEqual = GetTemplateChild<C1MenuItem>(MnuGreaterOrEqualElementName, true, ref errors);
            _elementMnuLess = GetTemplateChild<C1MenuItem>(MnuLessElementName, true, ref errors);
            _elementMnuLessOrEqual = GetTemplateChild<C1MenuItem>(MnuLessOrEqualElementName, true, ref errors);
            _elementMnuBetween = GetTemplateChild<C1MenuItem>(MnuBetweenElementName, true, ref errors);
            _elementMnuClear = GetTemplateChild<C1MenuItem>(MnuClearElementName, true, ref errors);
            _elementMnuSeparator2 = GetTemplateChild<C1MenuSeparator>(MnuSeparator2ElementName, true, ref errors);
            _elementMnuSeparator3 = GetTemplateChild<C1MenuSeparator>(MnuSeparator3ElementName, true, ref errors);
            _elementChkSelectAll = GetTemplateChild<CheckBox>(ChkSelectAllElementName, true, ref errors);



			// Handlers are wired only when all parts were resolved, so the event code can use the
			// fields without null checks.
			if (!string.IsNullOrEmpty(errors)) {
				// With no template the errors are ignored and the control stays without handlers
				// instead of throwing.
				if (Template == null) // the control appears to be unstyled at design time.
					return;
				// At design time a broken template is tolerated so the designer can still show the
				// control; at run time it throws.
				if (!Core.ViewEx.IsDesignTime(this))
				    throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to PivotFilterEditor.\nDetails: {0}", errors));

			}
			else
			{
				// Runs last because it subscribes to events on parts that must already be
				// assigned.
				OnAfterApplyTemplate();
			}
        }

        /// <summary>
        /// Returns null when the part is missing or has another type; the verification only records
        /// that in errors.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class {
            DependencyObject child = GetTemplateChild(childName);
            Core.ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return (child as T);
        }

        /// <summary>
        /// Looks up a named resource of the template root, applying the same required check and
        /// error recording as for parts.
        /// </summary>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class {
            object res = root.Resources[resourceName];
            Core.ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, res, required, ref errors);
            return res as T;
        }

        /// <summary>
        /// Storyboard shortcut for the generic resource lookup.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors) {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
