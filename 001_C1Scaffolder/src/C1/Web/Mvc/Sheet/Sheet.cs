using System.ComponentModel;

namespace C1.Web.Mvc.Sheet
{
    /// <summary>
    /// A sheet a FlexSheet control starts with.
    /// </summary>
    internal abstract class Sheet
    {
        [DefaultValue(null)]
        public string Name { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? GetType().Name : Name;
        }
    }
}
