namespace C1.Framework
{
    /// <summary>
    /// Represents a panel that arranges child elements in a horizontal stack in a single line.
    /// </summary>
    public class RowPanel : StackPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowPanel"/> class
        /// with a specified style.
        /// </summary>
        /// <param name="style">The style of panel.</param>
        public RowPanel(Style style)
            : base(style, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RowPanel"/> class.
        /// </summary>
        public RowPanel()
            : this(null)
        {
        }
    }

    /// <summary>
    /// Represents a panel that arranges child elements in a vertical stack in a single line.
    /// </summary>
    public class ColumnPanel : StackPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnPanel"/> class
        /// with a specified style.
        /// </summary>
        /// <param name="style">The style of panel.</param>
        public ColumnPanel(Style style)
            : base(style, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnPanel"/> class.
        /// </summary>
        public ColumnPanel()
            : this(null)
        {
        }
    }
}
