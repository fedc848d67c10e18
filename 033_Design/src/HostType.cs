/// <summary>
/// Two-value enumeration naming Expression or VisualStudio as the design host.
/// </summary>
internal enum HostType { Expression, VisualStudio }
