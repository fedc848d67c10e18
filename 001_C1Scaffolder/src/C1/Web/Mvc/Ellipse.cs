namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddEllipse() or &lt;c1-ellipse&gt;, taken from its type name.
    /// </summary>
    internal class Ellipse : AnnotationBase
    {
    }
}
