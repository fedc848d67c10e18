/// <summary>
/// Declares two distinct host kinds, Expression and VisualStudio, as enum values.
/// </summary>
enum HostType
{
    Expression,
    VisualStudio
}
