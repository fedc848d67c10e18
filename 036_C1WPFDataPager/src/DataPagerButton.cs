using System.Windows;

namespace C1.WPF.DataPager
{
    /// <summary>
    /// Represents a button with a predefined visual style, designed specifically for use within a C1DataPager control
    /// for page navigation operations.
    /// </summary>
    /// <remarks>DataPagerButton extends the standard button functionality by applying a default style key, which
    /// ensures consistent appearance when used inside C1DataPager. Use this class when you need to display navigation
    /// buttons (such as Next, Previous, or custom page actions) that are visually consistent with other C1DataPager
    /// controls. The button inherits all properties and behaviors from standard WPF buttons, allowing for custom content
    /// and click handling if required.</remarks>
    public class DataPagerButton : Core.C1Button
    {
        /// <summary>
        /// This makes DataPagerButton look up its own default style by type instead of inheriting
        /// the base button's style key.
        /// </summary>
        static DataPagerButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataPagerButton), new FrameworkPropertyMetadata(typeof(DataPagerButton)));
        }
    }
}
