namespace C1.Chart
{
    /// <summary>
    /// Marks a chart element (series, axis) that the engine draws with its own style.
    /// </summary>
    public interface IStyleProvider
    {
    }
}
