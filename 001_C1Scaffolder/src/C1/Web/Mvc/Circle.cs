namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddCircle() or &lt;c1-circle&gt;, taken from its type name.
    /// </summary>
    internal class Circle : AnnotationBase
    {
    }
}
