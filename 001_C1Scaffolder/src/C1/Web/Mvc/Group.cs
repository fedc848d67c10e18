using System.ComponentModel;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A group of tiles in a dashboard layout.
    /// </summary>
    internal abstract class Group
    {
        [DefaultValue(null)]
        public string HeaderText { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(HeaderText) ? GetType().Name : HeaderText;
        }
    }
}
