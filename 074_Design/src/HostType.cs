/// <summary>
/// Names two host kinds, Expression and VisualStudio, as enum values.
/// </summary>
internal enum HostType
{
    Expression,
    VisualStudio
}
