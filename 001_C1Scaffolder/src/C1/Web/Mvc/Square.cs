namespace C1.Web.Mvc
{
    /// <summary>
    /// Adds no members. Only its type sets this annotation apart.
    /// </summary>
    internal class Square : AnnotationBase
    {
    }
}
