using System.ComponentModel;

namespace C1.Web.Mvc.Sheet
{
    /// <summary>
    /// A sheet that shows the items of a model class, taken from a data context.
    /// </summary>
    internal class BoundSheet<T> : Sheet
    {
        [DefaultValue(null)]
        public string ModelClass { get; set; }

        [DefaultValue(null)]
        public string DataContext { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? "BoundSheet" : Name;
        }
    }
}
