/*
 * Declares a host enum and the constant caption strings; the color-scheme menu takes its group
 * title and its four entries from COLORSCHEME, DEFAULT, BLUE, SILVER and BLACK.
 */
#region HostType

internal enum HostType
{
    Expression,
    VisualStudio
}

#endregion

#region StringResources

internal static class StringResources
{
    public const string ABOUT = "About";
    public const string ABOUTCONTROL = "About {0}...";
    public const string BASICCONTROLS = "Basic Controls";
    public const string CONTROLPARTS = "Control Parts";
    public const string BRUSHES = "Brushes";
    public const string COLORSCHEME = "C1FlexGrid Color Scheme";
    public const string DEFAULT = "Default";
    public const string BLUE = "Blue";
    public const string SILVER = "Silver";
    public const string BLACK = "Black";
}

#endregion
