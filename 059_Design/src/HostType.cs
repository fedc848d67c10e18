/// <summary>
/// Type of Host Design Environment.
/// </summary>
internal enum HostType
{
    /// <summary>
    /// Blend and ExpressionStudio environment.
    /// </summary>
    Expression = 0,

    /// <summary>
    /// Visual Studio environment.
    /// </summary>
    VisualStudio = 1
}
