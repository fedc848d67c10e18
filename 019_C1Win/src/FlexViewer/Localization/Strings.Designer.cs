namespace C1.Win.FlexViewer.Localization {
    using System;

    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    [global::SmartAssembly.Attributes.DoNotObfuscateType()]
    internal static class Strings {
        private static global::System.Resources.ResourceManager _rm;
        private static global::System.Globalization.CultureInfo _ci;

        public static global::System.Resources.ResourceManager ResourceManager {
            get { return _rm;}
            set { _rm = value;}
        }

        public static global::System.Globalization.CultureInfo UICulture {
            get {
                if (_ci == null) {
                    _ci = global::System.Globalization.CultureInfo.CurrentUICulture;
                }
                return _ci;
            }
        }
        
        public static class Misc {
            
            /// <summary>
            ///    Gets Export constant.
            ///    <para>
            ///    Localized string: 'Export Report to File'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Export {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Export Report to File");
                }
            }
            
            /// <summary>
            ///    Gets ExportingFmt constant.
            ///    <para>
            ///    Localized string: 'Exporting '{0}' to {1} ...'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ExportingFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Exporting '{0}' to {1} ...");
                }
            }
            
            /// <summary>
            ///    Gets ExportedFmt constant.
            ///    <para>
            ///    Localized string: ''{0}' saved to {1}'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ExportedFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "'{0}' saved to {1}");
                }
            }
            
            /// <summary>
            ///    Gets ErrorFmt constant.
            ///    <para>
            ///    Localized string: '[ERROR]: {0}'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ErrorFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "[ERROR]: {0}");
                }
            }
            
            /// <summary>
            ///    Gets ErrorMessageTitle constant.
            ///    <para>
            ///    Localized string: 'Error'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ErrorMessageTitle {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Error");
                }
            }
            
            /// <summary>
            ///    Gets NoMatchesFound constant.
            ///    <para>
            ///    Localized string: 'No matches found.'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NoMatchesFound {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "No matches found.");
                }
            }
            
            /// <summary>
            ///    Gets PageLoadingFmt constant.
            ///    <para>
            ///    Localized string: 'Page {0} is loading...'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageLoadingFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page {0} is loading...");
                }
            }
            
            /// <summary>
            ///    Gets PrintJobNameFmt constant.
            ///    <para>
            ///    Localized string: '{0} print job'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PrintJobNameFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "{0} print job");
                }
            }
            
            /// <summary>
            ///    Gets PrintingRequiresDirect2D11 constant.
            ///    <para>
            ///    Localized string: 'Printing is not supported on this platform.'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PrintingRequiresDirect2D11 {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Printing is not supported on this platform.");
                }
            }
            
            /// <summary>
            ///    Gets ReadyStatus constant.
            ///    <para>
            ///    Localized string: 'Ready'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ReadyStatus {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Ready");
                }
            }
            
            /// <summary>
            ///    Gets RequiresWindows7PlatformUpdate constant.
            ///    <para>
            ///    Localized string: 'To view this element you need at least Windows 7 SP1 with Platform Update.'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string RequiresWindows7PlatformUpdate {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "To view this element you need at least Windows 7 SP1 with Platform Update.");
                }
            }
            
            /// <summary>
            ///    Gets Searching constant.
            ///    <para>
            ///    Localized string: 'Searching...'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Searching {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Searching...");
                }
            }
            
            /// <summary>
            ///    Gets PaneIsBusy constant.
            ///    <para>
            ///    Localized string: 'C1FlexViewerPane is busy.'.
            ///    </para>
            /// </summary>
            public static string PaneIsBusy {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "C1FlexViewerPane is busy.");
                }
            }
            
            /// <summary>
            ///    Gets XpsExportRequiresDirect2D11 constant.
            ///    <para>
            ///    Localized string: 'Exporting to XPS requires Direct2D 1.1.'.
            ///    </para>
            /// </summary>
            public static string XpsExportRequiresDirect2D11 {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Exporting to XPS requires Direct2D 1.1.");
                }
            }
        }

        public static class Parameter {
            
            /// <summary>
            ///    Gets AllLabel constant.
            ///    <para>
            ///    Localized string: '(all)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string AllLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "(all)");
                }
            }
            
            /// <summary>
            ///    Gets ApplyParameters constant.
            ///    <para>
            ///    Localized string: 'Apply Parameters'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ApplyParameters {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Apply Parameters");
                }
            }
            
            /// <summary>
            ///    Gets FalseLabel constant.
            ///    <para>
            ///    Localized string: 'No'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string FalseLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "No");
                }
            }
            
            /// <summary>
            ///    Gets InvalidValueFmt constant.
            ///    <para>
            ///    Localized string: '[{0}] is an invalid value for a parameter of type [{1}].'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string InvalidValueFmt {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "[{0}] is an invalid value for a parameter of type [{1}].");
                }
            }
            
            /// <summary>
            ///    Gets NullLabel constant.
            ///    <para>
            ///    Localized string: 'Null'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NullLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Null");
                }
            }
            
            /// <summary>
            ///    Gets NoneLabel constant.
            ///    <para>
            ///    Localized string: '(none)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NoneLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "(none)");
                }
            }
            
            /// <summary>
            ///    Gets ParametersHeader constant.
            ///    <para>
            ///    Localized string: 'Parameters'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ParametersHeader {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Parameters");
                }
            }
            
            /// <summary>
            ///    Gets SelectAllLabel constant.
            ///    <para>
            ///    Localized string: '(Select All)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SelectAllLabel {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "(Select All)");
                }
            }
            
            /// <summary>
            ///    Gets SelectValue constant.
            ///    <para>
            ///    Localized string: '<select value>'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SelectValue {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "<select value>");
                }
            }
            
            /// <summary>
            ///    Gets TrueLabel constant.
            ///    <para>
            ///    Localized string: 'Yes'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TrueLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Yes");
                }
            }
            
            /// <summary>
            ///    Gets ValueNotSpecified constant.
            ///    <para>
            ///    Localized string: 'Parameter value not specified.'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ValueNotSpecified {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Parameter value not specified.");
                }
            }
        }

        public static class RibbonItems {
            
            /// <summary>
            ///    Gets CloseSearchButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Close the text search bar'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CloseSearchButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Close the text search bar");
                }
            }
            
            /// <summary>
            ///    Gets SearchTextBoxLabel constant.
            ///    <para>
            ///    Localized string: 'Find:'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchTextBoxLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Find:");
                }
            }
            
            /// <summary>
            ///    Gets SearchTextBoxToolTip constant.
            ///    <para>
            ///    Localized string: 'Text to search'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchTextBoxToolTip {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "Text to search");
                }
            }
            
            /// <summary>
            ///    Gets SearchNextButtonText constant.
            ///    <para>
            ///    Localized string: 'Next'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchNextButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Next");
                }
            }
            
            /// <summary>
            ///    Gets SearchNextButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Search for the next occurrence'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchNextButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Search for the next occurrence");
                }
            }
            
            /// <summary>
            ///    Gets SearchPrevButtonText constant.
            ///    <para>
            ///    Localized string: 'Previous'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchPrevButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Previous");
                }
            }
            
            /// <summary>
            ///    Gets SearchPrevButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Search for the previous occurrence'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchPrevButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Search for the previous occurrence");
                }
            }
            
            /// <summary>
            ///    Gets MatchCaseButtonText constant.
            ///    <para>
            ///    Localized string: 'Match Case'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string MatchCaseButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Match Case");
                }
            }
            
            /// <summary>
            ///    Gets MatchCaseButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Match case while searching'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string MatchCaseButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Match case while searching");
                }
            }
            
            /// <summary>
            ///    Gets MatchWholeWordButtonText constant.
            ///    <para>
            ///    Localized string: 'Whole Word'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string MatchWholeWordButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Whole Word");
                }
            }
            
            /// <summary>
            ///    Gets MatchWholeWordButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Match whole word'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string MatchWholeWordButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Match whole word");
                }
            }
            
            /// <summary>
            ///    Gets SearchOnCurrentPageButtonText constant.
            ///    <para>
            ///    Localized string: 'Current Page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchOnCurrentPageButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Current Page");
                }
            }
            
            /// <summary>
            ///    Gets SearchOnCurrentPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Limit search to current page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SearchOnCurrentPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Limit search to current page");
                }
            }
            
            /// <summary>
            ///    Gets RotateCounterClockwiseButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Rotate view counterclockwise'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string RotateCounterClockwiseButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Rotate view counterclockwise");
                }
            }
            
            /// <summary>
            ///    Gets RotateClockwiseButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Rotate view clockwise'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string RotateClockwiseButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Rotate view clockwise");
                }
            }
            
            /// <summary>
            ///    Gets SinglePageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Single page view'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SinglePageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Single page view");
                }
            }
            
            /// <summary>
            ///    Gets ContinuousViewButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Continuous view'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ContinuousViewButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Continuous view");
                }
            }
            
            /// <summary>
            ///    Gets TwoPagesButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Two pages view'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TwoPagesButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Two pages view");
                }
            }
            
            /// <summary>
            ///    Gets TwoPagesContinuousButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Two pages continuous view'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TwoPagesContinuousButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Two pages continuous view");
                }
            }
            
            /// <summary>
            ///    Gets SbZoomLevelButtonText constant.
            ///    <para>
            ///    Localized string: '   {0}%'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SbZoomLevelButtonText {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), "   {0}%");
                }
            }
            
            /// <summary>
            ///    Gets SbZoomLevelButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Adjust zoom level, rotation, and viewing mode (continuous/page sets)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SbZoomLevelButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Adjust zoom level, rotation, and viewing mode (continuous/page sets)");
                }
            }
            
            /// <summary>
            ///    Gets ZoomTrackBarToolTip constant.
            ///    <para>
            ///    Localized string: 'Zoom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ZoomTrackBarToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom");
                }
            }
            
            /// <summary>
            ///    Gets CtxCopyButtonText constant.
            ///    <para>
            ///    Localized string: 'Copy'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxCopyButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Copy");
                }
            }
            
            /// <summary>
            ///    Gets CtxDeselectAllButtonText constant.
            ///    <para>
            ///    Localized string: 'Deselect All'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxDeselectAllButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Deselect All");
                }
            }
            
            /// <summary>
            ///    Gets CtxSelectAllButtonText constant.
            ///    <para>
            ///    Localized string: 'Select All'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxSelectAllButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Select All");
                }
            }
            
            /// <summary>
            ///    Gets CtxSelectToolButtonText constant.
            ///    <para>
            ///    Localized string: 'Select Tool'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxSelectToolButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Select Tool");
                }
            }
            
            /// <summary>
            ///    Gets CtxZoomInButtonText constant.
            ///    <para>
            ///    Localized string: 'Zoom In'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxZoomInButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom In");
                }
            }
            
            /// <summary>
            ///    Gets CtxZoomOutButtonText constant.
            ///    <para>
            ///    Localized string: 'Zoom Out'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxZoomOutButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom Out");
                }
            }
            
            /// <summary>
            ///    Gets CtxFindTextButtonText constant.
            ///    <para>
            ///    Localized string: 'Find Text'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CtxFindTextButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Find Text");
                }
            }
            
            /// <summary>
            ///    Gets HandToolButtonText constant.
            ///    <para>
            ///    Localized string: 'Hand Tool'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string HandToolButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Hand Tool");
                }
            }
            
            /// <summary>
            ///    Gets HandToolButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Scroll in window using the mouse'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string HandToolButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Scroll in window using the mouse");
                }
            }
            
            /// <summary>
            ///    Gets SelectToolButtonText constant.
            ///    <para>
            ///    Localized string: 'Text Select Tool'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SelectToolButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Text Select Tool");
                }
            }
            
            /// <summary>
            ///    Gets SelectToolButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Select text to copy'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string SelectToolButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Select text to copy");
                }
            }
            
            /// <summary>
            ///    Gets BackButtonText constant.
            ///    <para>
            ///    Localized string: 'Back'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string BackButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Back");
                }
            }
            
            /// <summary>
            ///    Gets BackButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go back'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string BackButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go back");
                }
            }
            
            /// <summary>
            ///    Gets ForwardButtonText constant.
            ///    <para>
            ///    Localized string: 'Forward'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ForwardButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Forward");
                }
            }
            
            /// <summary>
            ///    Gets ForwardButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go forward'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ForwardButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go forward");
                }
            }
            
            /// <summary>
            ///    Gets ViewGroupText constant.
            ///    <para>
            ///    Localized string: 'View'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ViewGroupText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "View");
                }
            }
            
            /// <summary>
            ///    Gets ExportButtonText constant.
            ///    <para>
            ///    Localized string: 'Export'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ExportButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Export");
                }
            }
            
            /// <summary>
            ///    Gets ExportButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Export the current report to a file'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ExportButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Export the current report to a file");
                }
            }
            
            /// <summary>
            ///    Gets PrintButtonText constant.
            ///    <para>
            ///    Localized string: 'Print'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PrintButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Print");
                }
            }
            
            /// <summary>
            ///    Gets PrintButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Print the current report'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PrintButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Print the current report");
                }
            }
            
            /// <summary>
            ///    Gets ParametersButtonText constant.
            ///    <para>
            ///    Localized string: 'Parameters'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ParametersButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Parameters");
                }
            }
            
            /// <summary>
            ///    Gets ParametersButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Report parameters'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ParametersButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Report parameters");
                }
            }
            
            /// <summary>
            ///    Gets StopLoadingButtonText constant.
            ///    <para>
            ///    Localized string: 'Stop'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string StopLoadingButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Stop");
                }
            }
            
            /// <summary>
            ///    Gets StopLoadingButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Stop loading report'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string StopLoadingButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Stop loading report");
                }
            }
            
            /// <summary>
            ///    Gets PagesGroupText constant.
            ///    <para>
            ///    Localized string: 'Pages'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PagesGroupText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Pages");
                }
            }
            
            /// <summary>
            ///    Gets PageSetupButtonText constant.
            ///    <para>
            ///    Localized string: 'Page Setup'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageSetupButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Setup");
                }
            }
            
            /// <summary>
            ///    Gets PageSetupButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Change page settings of the current report'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageSetupButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Change page settings of the current report");
                }
            }
            
            /// <summary>
            ///    Gets PaginatedButtonText constant.
            ///    <para>
            ///    Localized string: 'Print Layout'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PaginatedButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Print Layout");
                }
            }
            
            /// <summary>
            ///    Gets PaginatedButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Switch between printable and non-formatted layout'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PaginatedButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Switch between printable and non-formatted layout");
                }
            }
            
            /// <summary>
            ///    Gets PortraitButtonText constant.
            ///    <para>
            ///    Localized string: 'Portrait'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PortraitButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Portrait");
                }
            }
            
            /// <summary>
            ///    Gets PortraitButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Portrait orientation'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PortraitButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Portrait orientation");
                }
            }
            
            /// <summary>
            ///    Gets LandscapeButtonText constant.
            ///    <para>
            ///    Localized string: 'Landscape'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string LandscapeButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Landscape");
                }
            }
            
            /// <summary>
            ///    Gets LandscapeButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Landscape orientation'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string LandscapeButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Landscape orientation");
                }
            }
            
            /// <summary>
            ///    Gets RefreshButtonText constant.
            ///    <para>
            ///    Localized string: 'Refresh'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string RefreshButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Refresh");
                }
            }
            
            /// <summary>
            ///    Gets RefreshButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Regenerate the report'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string RefreshButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Regenerate the report");
                }
            }
            
            /// <summary>
            ///    Gets NavigationGroupText constant.
            ///    <para>
            ///    Localized string: 'Navigation'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NavigationGroupText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Navigation");
                }
            }
            
            /// <summary>
            ///    Gets FirstPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the first page of the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string FirstPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the first page of the document");
                }
            }
            
            /// <summary>
            ///    Gets PrevPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the previous page of the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PrevPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the previous page of the document");
                }
            }
            
            /// <summary>
            ///    Gets PageNumberBoxToolTip constant.
            ///    <para>
            ///    Localized string: 'The current page number'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageNumberBoxToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "The current page number");
                }
            }
            
            /// <summary>
            ///    Gets PageNumberBoxLabel constant.
            ///    <para>
            ///    Localized string: 'Page '.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageNumberBoxLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page ");
                }
            }
            
            /// <summary>
            ///    Gets PageCountLabelText constant.
            ///    <para>
            ///    Localized string: ' of {0}'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageCountLabelText {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), " of {0}");
                }
            }
            
            /// <summary>
            ///    Gets PageCountLabelToolTip constant.
            ///    <para>
            ///    Localized string: 'Number of pages in the current document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageCountLabelToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Number of pages in the current document");
                }
            }
            
            /// <summary>
            ///    Gets NextPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the next page of the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NextPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the next page of the document");
                }
            }
            
            /// <summary>
            ///    Gets LastPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the last page of the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string LastPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the last page of the document");
                }
            }
            
            /// <summary>
            ///    Gets PageSetsCheckBoxText constant.
            ///    <para>
            ///    Localized string: 'Page Sets'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageSetsCheckBoxText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Sets");
                }
            }
            
            /// <summary>
            ///    Gets PageSetsCheckBoxToolTip constant.
            ///    <para>
            ///    Localized string: 'Navigate to page sets instead of pages (for non-continuous mode)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageSetsCheckBoxToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Navigate to page sets instead of pages (for non-continuous mode)");
                }
            }
            
            /// <summary>
            ///    Gets ZoomGroupText constant.
            ///    <para>
            ///    Localized string: 'Zoom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ZoomGroupText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom");
                }
            }
            
            /// <summary>
            ///    Gets ZoomLevelButtonText constant.
            ///    <para>
            ///    Localized string: 'Zoom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ZoomLevelButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom");
                }
            }
            
            /// <summary>
            ///    Gets ZoomLevelButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Adjust zoom level, rotation, and viewing mode (continuous/page sets)'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ZoomLevelButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Adjust zoom level, rotation, and viewing mode (continuous/page sets)");
                }
            }
            
            /// <summary>
            ///    Gets Zoom100ButtonText constant.
            ///    <para>
            ///    Localized string: 'Actual Size'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Zoom100ButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Actual Size");
                }
            }
            
            /// <summary>
            ///    Gets Zoom100ButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Zoom the document to 100% of the normal size'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Zoom100ButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom the document to 100% of the normal size");
                }
            }
            
            /// <summary>
            ///    Gets PageWidthButtonText constant.
            ///    <para>
            ///    Localized string: 'Page Width'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageWidthButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Width");
                }
            }
            
            /// <summary>
            ///    Gets PageWidthButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Zoom pages to fill the window width'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageWidthButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom pages to fill the window width");
                }
            }
            
            /// <summary>
            ///    Gets WholePageButtonText constant.
            ///    <para>
            ///    Localized string: 'Whole Page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string WholePageButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Whole Page");
                }
            }
            
            /// <summary>
            ///    Gets WholePageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Zoom pages to fit within the window'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string WholePageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom pages to fit within the window");
                }
            }
            
            /// <summary>
            ///    Gets ToolsGroupText constant.
            ///    <para>
            ///    Localized string: 'Tools'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ToolsGroupText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Tools");
                }
            }
            
            /// <summary>
            ///    Gets OutlineButtonText constant.
            ///    <para>
            ///    Localized string: 'Outlines'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string OutlineButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Outlines");
                }
            }
            
            /// <summary>
            ///    Gets OutlineButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Outlines panel'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string OutlineButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Outlines panel");
                }
            }
            
            /// <summary>
            ///    Gets ThumbnailsButtonText constant.
            ///    <para>
            ///    Localized string: 'Thumbnails'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ThumbnailsButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Thumbnails");
                }
            }
            
            /// <summary>
            ///    Gets ThumbnailsButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Page Thumbnails'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ThumbnailsButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Thumbnails");
                }
            }
            
            /// <summary>
            ///    Gets FindTextButtonText constant.
            ///    <para>
            ///    Localized string: 'Find'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string FindTextButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Find");
                }
            }
            
            /// <summary>
            ///    Gets FindTextButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Find text in the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string FindTextButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Find text in the document");
                }
            }
            
            /// <summary>
            ///    Gets CopyTextButtonText constant.
            ///    <para>
            ///    Localized string: 'Copy Text'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CopyTextButtonText {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Copy Text");
                }
            }
            
            /// <summary>
            ///    Gets CopyTextButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Copy the selected text'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CopyTextButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Copy the selected text");
                }
            }
            
            /// <summary>
            ///    Gets TbPaginatedButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Switch between printable and non-formatted layout'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPaginatedButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Switch between printable and non-formatted layout");
                }
            }
            
            /// <summary>
            ///    Gets TbParametersButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Report parameters'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbParametersButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Report parameters");
                }
            }
            
            /// <summary>
            ///    Gets TbExportButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Export to a file'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbExportButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Export to a file");
                }
            }
            
            /// <summary>
            ///    Gets TbPrintButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Print the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPrintButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Print the document");
                }
            }
            
            /// <summary>
            ///    Gets TbFirstPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the first page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbFirstPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the first page");
                }
            }
            
            /// <summary>
            ///    Gets TbPrevPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the previous page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPrevPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the previous page");
                }
            }
            
            /// <summary>
            ///    Gets TbPageNumberBoxLabel constant.
            ///    <para>
            ///    Localized string: 'Page '.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPageNumberBoxLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page ");
                }
            }
            
            /// <summary>
            ///    Gets TbPageNumberBoxToolTip constant.
            ///    <para>
            ///    Localized string: 'The current page number'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPageNumberBoxToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "The current page number");
                }
            }
            
            /// <summary>
            ///    Gets TbPageCountLabelText constant.
            ///    <para>
            ///    Localized string: ' of {0}'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPageCountLabelText {
                get {
                    return C1.Win.Localization.StringsManager
                        .GetString(System.Reflection.MethodInfo.GetCurrentMethod(), " of {0}");
                }
            }
            
            /// <summary>
            ///    Gets TbPageCountLabelToolTip constant.
            ///    <para>
            ///    Localized string: 'Number of pages'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbPageCountLabelToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Number of pages");
                }
            }
            
            /// <summary>
            ///    Gets TbNextPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the next page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbNextPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the next page");
                }
            }
            
            /// <summary>
            ///    Gets TbLastPageButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Go to the last page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbLastPageButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Go to the last page");
                }
            }
            
            /// <summary>
            ///    Gets TbOutlineButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Outlines panel'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbOutlineButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Outlines panel");
                }
            }
            
            /// <summary>
            ///    Gets TbThumbnailsButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Page Thumbnails'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbThumbnailsButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Thumbnails");
                }
            }
            
            /// <summary>
            ///    Gets TbFindTextButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Find text in the document'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbFindTextButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Find text in the document");
                }
            }
            
            /// <summary>
            ///    Gets TbMinimizeRibbonButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Minimize the Ribbon'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbMinimizeRibbonButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Minimize the Ribbon");
                }
            }
            
            /// <summary>
            ///    Gets TbExpandRibbonButtonToolTip constant.
            ///    <para>
            ///    Localized string: 'Expand the Ribbon'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string TbExpandRibbonButtonToolTip {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Expand the Ribbon");
                }
            }
        }

        public static class ZoomDialog {
            
            /// <summary>
            ///    Gets DialogCaption constant.
            ///    <para>
            ///    Localized string: 'Zoom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string DialogCaption {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom");
                }
            }
            
            /// <summary>
            ///    Gets ZoomLabel constant.
            ///    <para>
            ///    Localized string: 'Zoom % :'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ZoomLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Zoom % :");
                }
            }
            
            /// <summary>
            ///    Gets ActualSizeOption constant.
            ///    <para>
            ///    Localized string: 'Actual Size'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ActualSizeOption {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Actual Size");
                }
            }
            
            /// <summary>
            ///    Gets PageWidthOption constant.
            ///    <para>
            ///    Localized string: 'Page Width'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageWidthOption {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Width");
                }
            }
            
            /// <summary>
            ///    Gets WholePageOption constant.
            ///    <para>
            ///    Localized string: 'Whole Page'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string WholePageOption {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Whole Page");
                }
            }
            
            /// <summary>
            ///    Gets CustomZoomOption constant.
            ///    <para>
            ///    Localized string: 'Custom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CustomZoomOption {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Custom");
                }
            }
            
            /// <summary>
            ///    Gets AutoZoomGroupBox constant.
            ///    <para>
            ///    Localized string: 'Auto Zoom'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string AutoZoomGroupBox {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Auto Zoom");
                }
            }
            
            /// <summary>
            ///    Gets PageRowsLabel constant.
            ///    <para>
            ///    Localized string: 'Page Rows:'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageRowsLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Rows:");
                }
            }
            
            /// <summary>
            ///    Gets PageColumnsLabel constant.
            ///    <para>
            ///    Localized string: 'Page Columns:'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string PageColumnsLabel {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Page Columns:");
                }
            }
            
            /// <summary>
            ///    Gets ContinuousCheck constant.
            ///    <para>
            ///    Localized string: 'Continuous'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string ContinuousCheck {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Continuous");
                }
            }
            
            /// <summary>
            ///    Gets WideLayoutCheck constant.
            ///    <para>
            ///    Localized string: 'Wide Layout by Default'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string WideLayoutCheck {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Wide Layout by Default");
                }
            }
            
            /// <summary>
            ///    Gets FacingPagesCheck constant.
            ///    <para>
            ///    Localized string: 'Facing Pages, Cover on Right'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string FacingPagesCheck {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Facing Pages, Cover on Right");
                }
            }
            
            /// <summary>
            ///    Gets NoRotationItem constant.
            ///    <para>
            ///    Localized string: 'No Rotation'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string NoRotationItem {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "No Rotation");
                }
            }
            
            /// <summary>
            ///    Gets Rotate90ClockwiseItem constant.
            ///    <para>
            ///    Localized string: 'Rotate 90° Clockwise'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Rotate90ClockwiseItem {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Rotate 90° Clockwise");
                }
            }
            
            /// <summary>
            ///    Gets Rotate90CounterClockwiseItem constant.
            ///    <para>
            ///    Localized string: 'Rotate 90° Counter-Clockwise'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Rotate90CounterClockwiseItem {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Rotate 90° Counter-Clockwise");
                }
            }
            
            /// <summary>
            ///    Gets Rotate180Item constant.
            ///    <para>
            ///    Localized string: 'Rotate 180°'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string Rotate180Item {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "Rotate 180°");
                }
            }
            
            /// <summary>
            ///    Gets CloseButton constant.
            ///    <para>
            ///    Localized string: '&amp;Close'.
            ///    </para>
            /// </summary>
            [C1.Win.Localization.EndUserLocalizeOptions()]
            public static string CloseButton {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
                        , "&Close");
                }
            }
        }
    }
}
