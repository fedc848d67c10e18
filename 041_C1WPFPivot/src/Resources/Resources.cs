namespace C1.WPF.Pivot.Resources
{
    /// <summary>
    /// The texts of the pivot controls. Lists are '|'-separated, in the order of the enum or list they name.
    /// </summary>
    public static class Resources
    {
        /// <summary>The names of the <see cref="C1.WPF.Pivot.ChartType"/> values, in enum order.</summary>
        public static string ChartTypes { get { return "Column|Bar|Area|Line|Scatter"; } }
        /// <summary>The names of the ConditionOperator values, in enum order.</summary>
        public static string Conditions { get { return "(none)|Equals|Does not equal|Is greater than|Is greater than or equal to|Is less than|Is less than or equal to|Begins with|Ends with|Contains|Does not contain"; } }
        public static string CustomFilter { get { return "Custom Filter"; } }
        /// <summary>The date formats offered; the last entry is the custom one.</summary>
        public static string DateFormats { get { return "d|D|t|T|g|G|M|Y|Custom"; } }
        public static string DefaultExtension { get { return ".xml"; } }
        public static string DetailView { get { return "Detail View:"; } }
        public static string DocumentOptions { get { return "Document Options"; } }
        public static string ExportDialogDefaultExt { get { return ".html"; } }
        public static string ExportDialogFilter { get { return "HTML files (*.html)|*.html|CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt"; } }
        public static string FieldSettingsParam { get { return "Field Settings: {0}"; } }
        public static string FileDialogFilter { get { return "Pivot views (*.xml)|*.xml|All files (*.*)|*.*"; } }
        /// <summary>The filter menu headers for numeric, date and text fields.</summary>
        public static string FilterTypes { get { return "Number Filters|Date Filters|Text Filters"; } }
        public static string InvalidFormat { get { return "Invalid format"; } }
        public static string Items { get { return "items"; } }
        public static string None { get { return "(none)"; } }
        /// <summary>The numeric formats offered: number, currency, percent, scientific, custom.</summary>
        public static string NumberFormats { get { return "Number|Currency|Percentage|Scientific|Custom"; } }
        public static string Subtotal { get { return "Subtotal"; } }
        /// <summary>The names of the Subtotal values, in enum order.</summary>
        public static string SubtotalFuncs { get { return "Sum|Count|Average|Maximum|Minimum"; } }
        public static string Total { get { return "Total"; } }
    }
}
