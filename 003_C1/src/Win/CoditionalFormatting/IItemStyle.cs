using System.Drawing;

namespace C1.Win.CoditionalFormatting
{
    /// <summary>
    /// The style a conditional formatting rule gives one item: colors, font style, alignment,
    /// icon, histogram, and the rule's other attributes by name.
    /// </summary>
    public interface IItemStyle
    {
        /// <summary>Gets the background color; empty when the rule sets none.</summary>
        Color BackColor { get; }

        /// <summary>Gets the border color; empty when the rule sets none.</summary>
        Color BorderColor { get; }

        /// <summary>Gets the text color; empty when the rule sets none.</summary>
        Color ForeColor { get; }

        /// <summary>Gets the font style of the text.</summary>
        FontStyle FontStyle { get; }

        /// <summary>Gets the text alignment; the default value when the rule sets none.</summary>
        ContentAlignment TextAlignment { get; }

        /// <summary>Gets the icon; null when the rule shows none.</summary>
        Image Icon { get; }

        /// <summary>Gets the value of the attribute of the given name.</summary>
        object GetAttribute(string name);

        /// <summary>Gets the histogram bar drawn into a rectangle of the given size.</summary>
        Image GetHistogramImage(Rectangle bounds);
    }
}
