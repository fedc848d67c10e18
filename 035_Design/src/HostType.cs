/// <summary>
/// Names the design host; Expression is 0, so default(HostType) is Expression.
/// </summary>
internal enum HostType
{
    Expression = 0,
    VisualStudio = 1,
}
