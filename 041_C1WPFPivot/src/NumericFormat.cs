namespace C1.WPF.Pivot
{
    /// <summary>
    /// The mapping of <see cref="C1FormatEditor"/> between a numeric format string and its choices: the list entry
    /// (0 number, 1 currency, 2 percent, 3 scientific, 4 custom), the thousands separator and the decimals.
    /// </summary>
    internal static class NumericFormat
    {
        /// <summary>
        /// Builds the format string from the standard-format choices. For example, with index 0,
        /// thousands checked and 2 decimals, the result is "n2". With index 2 and 1 decimal, it is
        /// "p1". The custom index (4) gives null, because TextChanged sets Format directly
        /// for it.
        /// </summary>
        internal static string Build(int index, bool thousands, double digits)
        {
            switch (index)
            {
                case 0:
                    // The 'n' format inserts group separators and 'f' does not, so the check box
                    // selects between the two.
                    return string.Format("{0}{1}", thousands ? 'n' : 'f', digits);
                case 1:// Currency
                    return string.Format("c{0}", digits);
                case 2:// Percent
                    return string.Format("p{0}", digits);
                case 3:// Scientific
                    return string.Format("e{0}", digits);
            }
            return null;
        }

        /// <summary>
        /// The list entry of <paramref name="format"/>, with its thousands separator (null where the entry has no check box)
        /// and decimals.
        /// </summary>
        internal static int Parse(string format, out bool? thousands, out int digits)
        {
            char formatPrefix = '\0';
            digits = 0;
            thousands = null;

            // Splits the format into a prefix letter and a digit count. For example, "n2"
            // gives 'n' and 2, and "c" gives 'c' and 0, because parsing an empty remainder
            // fails.
            if (!string.IsNullOrEmpty(format))
            {
                formatPrefix = format[0];
                if (!int.TryParse(format.Substring(1), out digits))
                {
                    digits = 0;
                }
            }

            // Only lower-case prefixes match, so "N2" falls through to the custom entry even
            // though .NET reads it as the same format. Both 'n' and 'f' map to the first
            // entry, and the thousands check box is what tells them apart.
            switch (formatPrefix)
            {
                case 'n':// N
                    thousands = true;
                    return 0;
                case 'f':// F
                    thousands = false;
                    return 0;
                case 'c':
                    return 1;
                case 'p':
                    return 2;
                case 'e':
                    return 3;
                // An empty or unrecognised format selects the custom entry and shows the raw
                // string for editing.
                default:
                    return 4;
            }
        }
    }
}
