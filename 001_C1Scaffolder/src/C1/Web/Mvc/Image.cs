namespace C1.Web.Mvc
{
    /// <summary>
    /// Written as items.AddImage() or &lt;c1-image&gt;, taken from its type name.
    /// </summary>
    internal class Image : AnnotationBase
    {
    }
}
