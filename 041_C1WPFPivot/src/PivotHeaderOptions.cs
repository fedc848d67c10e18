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
    /// Represents the options of the page header and footer.
    /// </summary>
    [TemplatePart(Name = PivotHeaderOptions.RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = PivotHeaderOptions.HeaderLeftElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.HeaderCenterElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.HeaderRightElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.FooterLeftElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.FooterCenterElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.FooterRightElementName, Type = typeof(TextBox))]
    [TemplatePart(Name = PivotHeaderOptions.HeaderSeparatorElementName, Type = typeof(CheckBox))]
    [TemplatePart(Name = PivotHeaderOptions.FooterSeparatorElementName, Type = typeof(CheckBox))]
    [TemplatePart(Name = PivotHeaderOptions.PresetsMenuElementName, Type = typeof(C1ToolStrip))]
    [TemplatePart(Name = PivotHeaderOptions.PageNumberElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = PivotHeaderOptions.PageCountElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = PivotHeaderOptions.CurrentDateElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = PivotHeaderOptions.CurrentTimeElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = PivotHeaderOptions.TitleElementName, Type = typeof(C1ButtonTool))]
    public class PivotHeaderOptions : Control
    {
        #region ** fields

        /// <summary>
        /// Last header or footer text box that got focus. It stays set when focus moves to a field
        /// button, so the click appends to it. It is null until a text box is focused, and clicks
        /// are ignored until then.
        /// </summary>
        TextBox _activeTextBox;

        internal Grid _elementRoot;
        internal const string RootElementName = "Root";
        internal TextBox _elementHeaderLeft;
        internal const string HeaderLeftElementName = "HeaderLeft";
        internal TextBox _elementHeaderCenter;
        internal const string HeaderCenterElementName = "HeaderCenter";
        internal TextBox _elementHeaderRight;
        internal const string HeaderRightElementName = "HeaderRight";
        internal TextBox _elementFooterLeft;
        internal const string FooterLeftElementName = "FooterLeft";
        internal TextBox _elementFooterCenter;
        internal const string FooterCenterElementName = "FooterCenter";
        internal TextBox _elementFooterRight;
        internal const string FooterRightElementName = "FooterRight";
        internal CheckBox _elementHeaderSeparator;
        internal const string HeaderSeparatorElementName = "HeaderSeparator";
        internal CheckBox _elementFooterSeparator;
        internal const string FooterSeparatorElementName = "FooterSeparator";
        internal C1ToolStrip _elementPresetsMenu;
        internal const string PresetsMenuElementName = "PresetsMenu";
        internal C1ButtonTool _elementPageNumber;
        internal const string PageNumberElementName = "PageNumber";
        internal C1ButtonTool _elementPageCount;
        internal const string PageCountElementName = "PageCount";
        internal C1ButtonTool _elementCurrentDate;
        internal const string CurrentDateElementName = "CurrentDate";
        internal C1ButtonTool _elementCurrentTime;
        internal const string CurrentTimeElementName = "CurrentTime";
        internal C1ButtonTool _elementTitle;
        internal const string TitleElementName = "Title";
        #endregion

        #region ** dependency properties

        /// <summary>
        /// The property name is the part-name constant, which equals the CLR property name, as WPF
        /// requires. With null metadata the default value is null.
        /// </summary>
        public static readonly DependencyProperty HeaderLeftProperty =
            DependencyProperty.Register(HeaderLeftElementName, typeof(string), typeof(PivotHeaderOptions), null);
        public static readonly DependencyProperty HeaderCenterProperty =
            DependencyProperty.Register(HeaderCenterElementName, typeof(string), typeof(PivotHeaderOptions), null);
        public static readonly DependencyProperty HeaderRightProperty =
            DependencyProperty.Register(HeaderRightElementName, typeof(string), typeof(PivotHeaderOptions), null);
        public static readonly DependencyProperty FooterLeftProperty =
            DependencyProperty.Register(FooterLeftElementName, typeof(string), typeof(PivotHeaderOptions), null);
        public static readonly DependencyProperty FooterCenterProperty =
            DependencyProperty.Register(FooterCenterElementName, typeof(string), typeof(PivotHeaderOptions), null);
        public static readonly DependencyProperty FooterRightProperty =
            DependencyProperty.Register(FooterRightElementName, typeof(string), typeof(PivotHeaderOptions), null);
        /// <summary>
        /// Both separators are shown unless turned off.
        /// </summary>
        public static readonly DependencyProperty ShowHeaderSeparatorProperty =
            DependencyProperty.Register("ShowHeaderSeparator", typeof(bool), typeof(PivotHeaderOptions), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowFooterSeparatorProperty =
            DependencyProperty.Register("ShowFooterSeparator", typeof(bool), typeof(PivotHeaderOptions), new PropertyMetadata(true));
        #endregion

        static PivotHeaderOptions()
        {
            // Makes the control take its default template from the theme style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PivotHeaderOptions), new FrameworkPropertyMetadata(typeof(PivotHeaderOptions)));
        }

        #region ** object model

        /// <summary>
        /// Gets or sets the string displayed on the left side of page header of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string HeaderLeft
        {
            get { return (string)GetValue(HeaderLeftProperty); }
            set { SetValue(HeaderLeftProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string displayed in the middle of page header of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string HeaderCenter
        {
            get { return (string)GetValue(HeaderCenterProperty); }
            set { SetValue(HeaderCenterProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string displayed on the right side of page header of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string HeaderRight
        {
            get { return (string)GetValue(HeaderRightProperty); }
            set { SetValue(HeaderRightProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string displayed on the left side of page footer of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string FooterLeft
        {
            get { return (string)GetValue(FooterLeftProperty); }
            set { SetValue(FooterLeftProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string displayed in the middle of page footer of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string FooterCenter
        {
            get { return (string)GetValue(FooterCenterProperty); }
            set { SetValue(FooterCenterProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string displayed on the right side of page footer of the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public string FooterRight
        {
            get { return (string)GetValue(FooterRightProperty); }
            set { SetValue(FooterRightProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to show separator between header and data in the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public bool ShowHeaderSeparator
        {
            get { return (bool)GetValue(ShowHeaderSeparatorProperty); }
            set { this.SetValue(ShowHeaderSeparatorProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to show separator between data and footer in the report generated by <see cref="FlexPivotPanel"/>.
        /// </summary>
        public bool ShowFooterSeparator
        {
            get { return (bool)GetValue(ShowFooterSeparatorProperty); }
            set { this.SetValue(ShowFooterSeparatorProperty, value); }
        }
        #endregion

        // Override ApplyTemplate to find template parts. Here is also where
        // you can subscribe to events or change property values.
        public override void OnApplyTemplate()
        {
            // Collects messages from every lookup, so a single exception lists all missing or
            // mistyped parts instead of only the first.
            string errors = string.Empty;
            base.OnApplyTemplate();
            // find template parts
            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            _elementHeaderLeft = GetTemplateChild<TextBox>(HeaderLeftElementName, true, ref errors);
            _elementHeaderCenter = GetTemplateChild<TextBox>(HeaderCenterElementName, true, ref errors);
            _elementHeaderRight = GetTemplateChild<TextBox>(HeaderRightElementName, true, ref errors);
            _elementFooterLeft = GetTemplateChild<TextBox>(FooterLeftElementName, true, ref errors);
            _elementFooterCenter = GetTemplateChild<TextBox>(FooterCenterElementName, true, ref errors);
            _elementFooterRight = GetTemplateChild<TextBox>(FooterRightElementName, true, ref errors);
            _elementHeaderSeparator = GetTemplateChild<CheckBox>(HeaderSeparatorElementName, true, ref errors);
            _elementFooterSeparator = GetTemplateChild<CheckBox>(FooterSeparatorElementName, true, ref errors);
            _elementPresetsMenu = GetTemplateChild<C1ToolStrip>(PresetsMenuElementName, true, ref errors);
            _elementPageNumber = GetTemplateChild<C1ButtonTool>(PageNumberElementName, true, ref errors);
            _elementPageCount = GetTemplateChild<C1ButtonTool>(PageCountElementName, true, ref errors);
            _elementCurrentDate = GetTemplateChild<C1ButtonTool>(CurrentDateElementName, true, ref errors);
            _elementCurrentTime = GetTemplateChild<C1ButtonTool>(CurrentTimeElementName, true, ref errors);
            _elementTitle = GetTemplateChild<C1ButtonTool>(TitleElementName, true, ref errors);
            // check for errors
            if (!string.IsNullOrEmpty(errors))
            {
                // Without a template, or in the designer, missing parts are tolerated. The
                // handlers are then not attached and the field buttons do nothing.
                if (Template != null && this.IsDesignTime() == false)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to PivotHeaderOptions.\nDetails: {0}", errors));
                }
            }
            else
            {
                // Handlers are attached only when every part was found, because
                // OnAfterApplyTemplate dereferences each part without a null check.
                OnAfterApplyTemplate();
            }
        }

        private void OnAfterApplyTemplate()
        {
            // Focusing any of the six text boxes makes it the target for the field buttons.
            _elementHeaderLeft.GotFocus += _element_GotFocus;
            _elementHeaderCenter.GotFocus += _element_GotFocus;
            _elementHeaderRight.GotFocus += _element_GotFocus;
            _elementFooterLeft.GotFocus += _element_GotFocus;
            _elementFooterCenter.GotFocus += _element_GotFocus;
            _elementFooterRight.GotFocus += _element_GotFocus;
            _elementPageCount.Click += _element_Click;
            _elementPageNumber.Click += _element_Click;
            _elementCurrentDate.Click += _element_Click;
            _elementCurrentTime.Click += _element_Click;
            _elementTitle.Click += _element_Click;
        }

        /// <summary>
        /// The inserted tokens must match exactly the ones PivotPrintManager.GetHeaderFooter
        /// replaces at print time, or they print literally. A sender that matches no button appends
        /// an empty string.
        /// </summary>
        private void _element_Click(object sender, RoutedEventArgs e)
        {
            if (_activeTextBox != null)
            {
                C1ButtonTool tool = sender as C1ButtonTool;
                string insertValue = string.Empty;
                if(tool == _elementPageCount)
                {
                    insertValue = "&[PageCount]";
                }
                else if (tool == _elementPageNumber)
                {
                    insertValue = "&[Page]";
                }
                else if (tool == _elementCurrentDate)
                {
                    insertValue = "&[Date]";
                }
                else if (tool == _elementCurrentTime)
                {
                    insertValue = "&[Time]";
                }
                else if (tool == _elementTitle)
                {
                    insertValue = "&[ViewTitle]";
                }
                // Appends at the end of the text, not at the caret, and replaces no selection.
                _activeTextBox.Text += insertValue;
            }
        }

        private void _element_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only text boxes subscribe to GotFocus, so the cast yields a text box here.
            _activeTextBox = sender as TextBox;
        }

        #region ** template utils

        // Get a template part and verify it is of the right type.
        T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // A missing part or one of the wrong type comes back as null through the as-cast. The
            // check adds its message to errors.
            var e = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, e, required, ref errors);
            return e as T;
        }

        // Get a resource defined in our generic.xaml and verify it is of the right type.
        static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            // The Resources indexer returns null for an absent key, so a missing resource is
            // reported the same way as a mistyped one.
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        // Get a resource defined in our generic.xaml and verify it is of the right type.
        static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            // Shortcut for the common case of a Storyboard resource.
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion
    }
}
