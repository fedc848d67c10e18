namespace C1.Web.Mvc
{
    /// <summary>
    /// Adds nothing to AnnotationBase. Its type alone identifies the annotation.
    /// </summary>
    internal class Text : AnnotationBase
    {
    }
}
