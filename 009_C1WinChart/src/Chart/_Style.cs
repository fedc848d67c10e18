namespace C1.Chart
{
    /// <summary>
    /// The fill and stroke the engine draws with; each is a colour as an ARGB integer, a brush, or null for none.
    /// </summary>
    public class _Style
    {
        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        public object Fill { get; set; }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        public object Stroke { get; set; }
    }
}
