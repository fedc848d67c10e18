using System.ComponentModel;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A shape a chart's annotation layer draws over the chart.
    /// </summary>
    internal abstract class AnnotationBase
    {
        [DefaultValue(null)]
        public string Content { get; set; }

        [DefaultValue(null)]
        public string Tooltip { get; set; }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
