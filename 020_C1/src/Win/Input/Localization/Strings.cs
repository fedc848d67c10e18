namespace C1.Win.Input.Localization
{
    /// <summary>
    /// Provides specific localization information for the current control or component.
    /// </summary>
    /// <remarks>
    /// Use the static properties of this class to get the strings used in the product.
    /// 
    /// You can use the properties to specify all strings used in C1.Win.Input product.
    /// </remarks>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Strings
    {
        /// <summary>
        /// Both fields are static, so the manager and the cached culture are shared across all
        /// threads and all control instances.
        /// </summary>
        private static System.Resources.ResourceManager _rm;
        /// <summary>
        /// This stays null until UICulture is first read. After that it holds whatever culture was
        /// current at that moment.
        /// </summary>
        private static System.Globalization.CultureInfo _ci;

        /// <summary>
        /// Gets or sets current ResourceManager.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            // This is a plain static field with no locking and no fallback. It returns null until
            // a host assigns a ResourceManager, and a null assignment is stored as given.
            get { return Strings._rm; }
            // The setter replaces the manager for every caller in the process at once, because the
            // field is static and shared by all controls that use this class.
            set { Strings._rm = value; }
        }

        /// <summary>
        /// Gets the current UI culture.
        /// </summary>
        public static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // The cached culture is filled lazily, so code that never reads UICulture never
                // captures a culture at all.
                if (Strings._ci == null)
                {
                    // The culture is read once, on the first access, and then kept. A later change
                    // to CurrentUICulture, including a change on another thread, is not picked up
                    // by this property. Nothing in this class clears the stored value. Two threads
                    // reaching this line at the same moment may each store their own current
                    // culture, and the last write wins.
                    _ci = System.Globalization.CultureInfo.CurrentUICulture;
                }
                return _ci;
            }
        }

        /// <summary>
        /// Provides specific localization information for the current control or component.
        /// </summary>
        /// <remarks>
        /// Use MiscStrings class to replace strings existed in the product or set custom strings
        /// to use instead of strings in product.
        /// 
        /// You can use the properties to specify all strings used in Misc elements of C1.Win.Input product.
        /// </remarks>
        public static class MiscStrings
        {
            /// <summary>
            /// Gets a localized string similar to "Changing the item is not possible if the ItemsDataSource property is set.".
            /// </summary>
            public static string ErrCantChangeComboboxItem { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Changing the item is not possible if the ItemsDataSource property is set."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Changing the item collection is not possible if the ItemsDataSource property is set.".
            /// </summary>
            public static string ErrCantChangeComboboxItemsCollection { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Changing the item collection is not possible if the ItemsDataSource property is set."); } }
            
            /// <summary>
            /// Gets a localized string similar to "There are duplicate placeholders in the collection.".
            /// </summary>
            public static string ErrDuplicatePlaceholder { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "There are duplicate placeholders in the collection."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Placeholders with empty PlaceHolder char are not allowed.".
            /// </summary>
            public static string ErrEmptyPlaceholder { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Placeholders with empty PlaceHolder char are not allowed."); } }
            
            /// <summary>
            /// Gets a localized string similar to "The placeholder '{0}' is reserved as a special character.".
            /// </summary>
            public static string ErrReservedPlaceholder { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "The placeholder '{0}' is reserved as a special character."); } }
            
            /// <summary>
            /// Gets a localized string similar to "PromptChar must be a printable character.".
            /// </summary>
            public static string ErrNonPrintablePromptChar { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "PromptChar must be a printable character."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Placeholders with empty LookupChars are not allowed.".
            /// </summary>
            public static string ErrLookupCharsWanted { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Placeholders with empty LookupChars are not allowed."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Parsing error: Value "{0}" cannot be converted
            /// to the destination type {1}
            /// using format "{2}".".
            /// </summary>
            public static string ErrParsingFormatTypeError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Parsing error: Value \"{0}\" cannot be converted\nto the destination type {1}\nusing format \"{2}\"."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Item separator cannot be an empty string.".
            /// </summary>
            public static string ErrEmptyItemSeparator { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Item separator cannot be an empty string."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Validation Error".
            /// </summary>
            public static string ErrValidatonErrorCaption { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Validation Error"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Data Type Conversion Error".
            /// </summary>
            public static string ErrValueOnErrorCaption { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Data Type Conversion Error"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Unable to convert ValueOnError to the destination type.
            /// ErrorInfo.ValueOnError will be set to DbNull.".
            /// </summary>
            public static string ErrValueOnErrorSetToDbNull { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Unable to convert ValueOnError to the destination type.\nErrorInfo.ValueOnError will be set to DbNull."); } }
            
            /// <summary>
            /// Gets a localized string similar to ""{0}" does not conform to the mask: "{1}".".
            /// </summary>
            public static string ErrEditMaskError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "\"{0}\" does not conform to the mask: \"{1}\"."); } }
            
            /// <summary>
            /// Gets a localized string similar to "The content "{0}" is too long for the mask: "{1}".".
            /// </summary>
            public static string ErrLongContentError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "The content \"{0}\" is too long for the mask: \"{1}\"."); } }
            
            /// <summary>
            /// Gets a localized string similar to "String rejected by validation before parsing.".
            /// </summary>
            public static string ErrPreValidationError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "String rejected by validation before parsing."); } }
            
            /// <summary>
            /// Gets a localized string similar to "String not found in the ExactList.".
            /// </summary>
            public static string ErrExactListError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "String not found in the ExactList."); } }
            
            /// <summary>
            /// Gets a localized string similar to "String does not match the specified Regular expression.".
            /// </summary>
            public static string ErrRegularExpressionError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "String does not match the specified Regular expression."); } }
            
            /// <summary>
            /// Gets a localized string similar to "The entered string cannot be parsed.".
            /// </summary>
            public static string ErrParsingError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "The entered string cannot be parsed."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100.".
            /// </summary>
            public static string ErrWrongMaxDropDownItems { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Null value is not allowed for this field.".
            /// </summary>
            public static string ErrDbNullNotAllowed { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Null value is not allowed for this field."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Entered value rejected by validation after parsing.".
            /// </summary>
            public static string ErrPostValidationError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Entered value rejected by validation after parsing."); } }
            
            /// <summary>
            /// Gets a localized string similar to "The value is out of range or does not belong to the list of possible values.".
            /// </summary>
            public static string ErrValuesIntervalsError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "The value is out of range or does not belong to the list of possible values."); } }
            
            /// <summary>
            /// Gets a localized string similar to "The value is not allowed, excluded from range.".
            /// </summary>
            public static string ErrForbiddenValue { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "The value is not allowed, excluded from range."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Error occurred: {0}".
            /// </summary>
            public static string ErrValidationError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Error occurred: {0}"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Formats 'r' and 'R' are used with Single and Double types only.".
            /// </summary>
            public static string ErrInvalidRFormat { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Formats 'r' and 'R' are used with Single and Double types only."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Hexadecimal formats apply to integer numbers only.".
            /// </summary>
            public static string ErrInvalidXFormat { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Hexadecimal formats apply to integer numbers only."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Nothing (null) cannot be converted to any type.".
            /// </summary>
            public static string ErrTryToConvertNull { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Nothing (null) cannot be converted to any type."); } }
            
            /// <summary>
            /// Gets a localized string similar to "TypeConverter not found for the type "{0}".".
            /// </summary>
            public static string ErrNoTypeConverter { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "TypeConverter not found for the type \"{0}\"."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Increment is DbNull.".
            /// </summary>
            public static string ErrNullArg { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Increment is DbNull."); } }
            
            /// <summary>
            /// Gets a localized string similar to "Wildcard Error".
            /// </summary>
            public static string ErrWildcardError { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Wildcard Error"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Empty".
            /// </summary>
            public static string StrEmptyPlaceholderName { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Empty"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Yes".
            /// </summary>
            public static string StrFormatYesNo_Yes { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Yes"); } }
            
            /// <summary>
            /// Gets a localized string similar to "No".
            /// </summary>
            public static string StrFormatYesNo_No { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "No"); } }
            
            /// <summary>
            /// Gets a localized string similar to "On".
            /// </summary>
            public static string StrFormatOnOff_On { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "On"); } }
            
            /// <summary>
            /// Gets a localized string similar to "Off".
            /// </summary>
            public static string StrFormatOnOff_Off { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo. GetCurrentMethod()  , "Off"); } }
            
            /// <summary>
            /// Gets a localized string using baseName and index parameters used as key for search string in the object model of C1.Win.Input product (using the internal strings handler).
            /// </summary>
            /// <param name="baseName">Base name (describe where we get the string from): MfeStrings.</param>
            /// <param name="index">Index of string.</param>
            /// <param name="defaultValue">Value if string is not found.</param>
            /// <returns>Localized string.</returns>
            public static string GetString(string baseName, int index, string defaultValue)
            {
                // The key is built as "MiscStrings.{baseName}.{index}", so a baseName of
                // "MfeStrings" with index 3 looks up "MiscStrings.MfeStrings.3". The lookup is
                // scoped to the MiscStrings type, so custom strings for these keys must be
                // registered against that type, not against Strings. A null baseName formats as an
                // empty segment, giving "MiscStrings..3", and the call still goes ahead. Negative
                // indexes are passed through as written, for example "MiscStrings.MfeStrings.-1".
                return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings.MiscStrings), string.Format("MiscStrings.{0}.{1}", baseName, index), defaultValue);
            }
        }
    }
}
