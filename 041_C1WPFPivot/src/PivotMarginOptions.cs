/*
 * Defines a templated options control for page margins and padding: eight double dependency
 * properties (top, left, bottom and right margin, and the same four for padding) and eight
 * C1NumericBox editors found by name in the applied template. The static constructor points the
 * control at the style keyed by its own type, and OnApplyTemplate resolves each named part into a
 * field, collecting every lookup problem into one error string before deciding whether to throw.
 * The class itself never writes to the editors, never reads from them and subscribes to no events.
 * Whatever connects an editor to its property is not done by these members.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;
using C1.WPF;
using C1.WPF.Core;
using C1.WPF.Pivot;
using C1.WPF.Input;
using C1.WPF.Ribbon;

namespace C1.WPF.Pivot
{
    using Grid = System.Windows.Controls.Grid;

    /// <summary>
    /// Represent margin options of <see cref="FlexPivotPage"/>.
    /// </summary>
    [TemplatePart(Name = PivotMarginOptions.RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = PivotMarginOptions.TopMarginEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.LeftMarginEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.BottomMarginEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.RightMarginEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.TopPaddingEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.LeftPaddingEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.BottomPaddingEditorElementName, Type = typeof(C1NumericBox))]
    [TemplatePart(Name = PivotMarginOptions.RightPaddingEditorElementName, Type = typeof(C1NumericBox))]
    public class PivotMarginOptions : Control
    {
        #region ** fields

        /// <summary>
        /// The root part is required and type-checked like the editors, though nothing else in the
        /// class uses it after OnApplyTemplate.
        /// </summary>
        internal Grid _elementRoot;
        internal const string RootElementName = "Root";
        /// <summary>
        /// Each editor field is paired with the constant holding its template part name. A field
        /// stays null when the part is absent or has the wrong type, unless OnApplyTemplate throws
        /// first.
        /// </summary>
        internal C1NumericBox _elementTopMarginEditor;
        internal const string TopMarginEditorElementName = "TopMarginEditor";
        internal C1NumericBox _elementLeftMarginEditor;
        internal const string LeftMarginEditorElementName = "LeftMarginEditor";
        internal C1NumericBox _elementBottomMarginEditor;
        internal const string BottomMarginEditorElementName = "BottomMarginEditor";
        internal C1NumericBox _elementRightMarginEditor;
        internal const string RightMarginEditorElementName = "RightMarginEditor";
        internal C1NumericBox _elementTopPaddingEditor;
        internal const string TopPaddingEditorElementName = "TopPaddingEditor";
        internal C1NumericBox _elementLeftPaddingEditor;
        internal const string LeftPaddingEditorElementName = "LeftPaddingEditor";
        internal C1NumericBox _elementBottomPaddingEditor;
        internal const string BottomPaddingEditorElementName = "BottomPaddingEditor";
        internal C1NumericBox _elementRightPaddingEditor;
        internal const string RightPaddingEditorElementName = "RightPaddingEditor";

        #endregion

        #region ** dependency properties

        /// <summary>
        /// All eight properties are registered with null metadata, so each one defaults to 0.0 and
        /// has no change callback or coercion.
        /// </summary>
        public static readonly DependencyProperty TopMarginProperty =
            DependencyProperty.Register("TopMargin", typeof(double), typeof(PivotMarginOptions), null);   
        public static readonly DependencyProperty LeftMarginProperty =
            DependencyProperty.Register("LeftMargin", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty BottomMarginProperty =
            DependencyProperty.Register("BottomMargin", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty RightMarginProperty =
            DependencyProperty.Register("RightMargin", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty TopPaddingProperty =
            DependencyProperty.Register("TopPadding", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty LeftPaddingProperty =
            DependencyProperty.Register("LeftPadding", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty BottomPaddingProperty =
            DependencyProperty.Register("BottomPadding", typeof(double), typeof(PivotMarginOptions), null);
        public static readonly DependencyProperty RightPaddingProperty =
            DependencyProperty.Register("RightPadding", typeof(double), typeof(PivotMarginOptions), null);       
        #endregion

        /// <summary>
        /// Runs once, before the first instance is created, so every instance looks up its default
        /// style by the PivotMarginOptions type rather than by Control.
        /// </summary>
        static PivotMarginOptions()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PivotMarginOptions), new FrameworkPropertyMetadata(typeof(PivotMarginOptions)));
        }

        #region ** object model

        /// <summary>
        /// Gets or sets the Top Margin of the page.
        /// </summary>
        public double TopMargin
        {
            // The value is unboxed straight to double; the registration type and the 0.0 default
            // mean GetValue never hands back null here.
            get { return (double)GetValue(TopMarginProperty); }
            set { SetValue(TopMarginProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Left Margin of the page.
        /// </summary>
        public double LeftMargin
        {
            get { return (double)GetValue(LeftMarginProperty); }
            set { SetValue(LeftMarginProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Bottom Margin of the page.
        /// </summary>
        public double BottomMargin
        {
            get { return (double)GetValue(BottomMarginProperty); }
            set { SetValue(BottomMarginProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Right Margin of the page.
        /// </summary>
        public double RightMargin
        {
            get { return (double)GetValue(RightMarginProperty); }
            set { SetValue(RightMarginProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Top Padding of the page.
        /// </summary>
        public double TopPadding
        {
            get { return (double)GetValue(TopPaddingProperty); }
            set { SetValue(TopPaddingProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Left Padding of the page.
        /// </summary>
        public double LeftPadding
        {
            get { return (double)GetValue(LeftPaddingProperty); }
            set { SetValue(LeftPaddingProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Bottom Padding of the page.
        /// </summary>
        public double BottomPadding
        {
            get { return (double)GetValue(BottomPaddingProperty); }
            set { SetValue(BottomPaddingProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Right Padding of the page.
        /// </summary>
        public double RightPadding
        {
            get { return (double)GetValue(RightPaddingProperty); }
            set { SetValue(RightPaddingProperty, value); }
        }
        #endregion

        // Override ApplyTemplate to find template parts. Here is also where
        // you can subscribe to events or change property values.
        public override void OnApplyTemplate()
        {
            // Every GetTemplateChild call can append to this string through its ref parameter, so
            // one pass reports all missing or wrongly typed parts together.
            string errors = string.Empty;
            // The base call runs first, so the template is already applied when the named children
            // are looked up.
            base.OnApplyTemplate();
            // find template parts
            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            // Every part is requested with required set to true. A missing editor is therefore
            // reported in errors rather than silently skipped.
            _elementTopMarginEditor = GetTemplateChild<C1NumericBox>(TopMarginEditorElementName, true, ref errors);
            _elementLeftMarginEditor = GetTemplateChild<C1NumericBox>(LeftMarginEditorElementName, true, ref errors);
            _elementBottomMarginEditor = GetTemplateChild<C1NumericBox>(BottomMarginEditorElementName, true, ref errors);
            _elementRightMarginEditor = GetTemplateChild<C1NumericBox>(RightMarginEditorElementName, true, ref errors);
            _elementTopPaddingEditor = GetTemplateChild<C1NumericBox>(TopPaddingEditorElementName, true, ref errors);
            _elementLeftPaddingEditor = GetTemplateChild<C1NumericBox>(LeftPaddingEditorElementName, true, ref errors);
            _elementBottomPaddingEditor = GetTemplateChild<C1NumericBox>(BottomPaddingEditorElementName, true, ref errors);
            // After this lookup all nine parts have been tried. No later step depends on any
            // single one of them.
            _elementRightPaddingEditor = GetTemplateChild<C1NumericBox>(RightPaddingEditorElementName, true, ref errors);
            // check for errors
            if (!string.IsNullOrEmpty(errors))
            {
                // Errors alone do not throw. The exception is raised only when a template is
                // actually set and the control is not in design mode; otherwise the method returns
                // and the failed fields stay null.
                if (Template != null && this.IsDesignTime() == false)
                {
                    // The message uses the invariant culture and lists the collected details from
                    // every failed lookup.
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to PivotMarginOptions.\nDetails: {0}", errors));
                }
            }
        }

        #region ** template utils

        // Get a template part and verify it is of the right type.
        T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // Calls the base FrameworkElement lookup by name; it returns a plain DependencyObject,
            // or null when no part has that name.
            var e = GetTemplateChild(childName);
            // Passes the found object and the required flag to
            // ApplyTemplateHelper.VerifyTemplateChild, which can add a description of the problem
            // to errors through the ref parameter.
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, e, required, ref errors);
            // Using as instead of a cast means a part of the wrong type comes back as null instead
            // of throwing here.
            return e as T;
        }

        // Get a resource defined in our generic.xaml and verify it is of the right type.
        static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            // Reads from the root element's own Resources dictionary by key, so resources defined
            // only on ancestor elements are not found.
            object resource = root.Resources[resourceName];
            // Same check as for template parts, but the problem is labelled as a resource.
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            // A missing or wrongly typed resource is returned as null.
            return resource as T;
        }

        // Get a resource defined in our generic.xaml and verify it is of the right type.
        static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            // Fixes the type argument of the generic overload to Storyboard, so the check expects
            // a storyboard.
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion
    }
}
