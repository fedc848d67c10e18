namespace C1.Web.Mvc
{
    internal class Polygon : AnnotationBase
    {
    }
}
