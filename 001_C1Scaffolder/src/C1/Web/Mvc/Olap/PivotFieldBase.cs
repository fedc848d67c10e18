using System.ComponentModel;

namespace C1.Web.Mvc.Olap
{
    /// <summary>
    /// A field of a pivot engine: the data it binds to and its header.
    /// </summary>
    internal class PivotFieldBase
    {
        [DefaultValue(null)]
        public string Binding { get; set; }

        [DefaultValue(null)]
        public string Header { get; set; }

        public override string ToString()
        {
            return Header ?? Binding;
        }
    }
}
