namespace C1.Web.Mvc
{
    internal class Rectangle : AnnotationBase
    {
    }
}
