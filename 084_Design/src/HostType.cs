/// <summary>
/// Names two host kinds, Expression and VisualStudio, as internal enum values.
/// </summary>
internal enum HostType
{
  Expression,
  VisualStudio
}
