using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The design model of the FlexChart control, with the annotations of its annotation layer.
    /// </summary>
    internal class FlexChart : Component
    {
        readonly List<AnnotationBase> _annotations = new List<AnnotationBase>();

        public FlexChart()
            : base("FlexChart")
        {
        }

        public IList<AnnotationBase> Annotations
        {
            get { return _annotations; }
        }
    }
}
