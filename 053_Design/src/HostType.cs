/// <summary>
/// Identifies the host for the presenter.
/// </summary>
internal enum HostType
{
    /// <summary>
    /// Expression designer
    /// </summary>
    Expression,

    /// <summary>
    /// Visual Studio Designer
    /// </summary>
    VisualStudio
}
