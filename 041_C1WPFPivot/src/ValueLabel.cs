namespace C1.WPF.Pivot
{
    /// <summary>
    /// ValueLabel represent a value binds to the ValueProperty and the text of the label showing on PieChart.
    /// </summary>
    public class ValueLabel
    {
        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// Gets or sets label.
        /// </summary>
        public string Label { get; set; } 
        /// <summary>
        /// Gets a string represents the current value.
        /// </summary>
        public override string ToString()
        {
            // Returns Label as it is, so it can be null when no label was set.
            return Label;
        }
    }
}
