namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddLine() or &lt;c1-line&gt;, taken from its type name.
    /// </summary>
    internal class Line : AnnotationBase
    {
    }
}
