using System.ComponentModel;

namespace C1.Web.Mvc
{
    /// <summary>
    /// A tile of a dashboard layout: a header over the content it shows.
    /// </summary>
    internal abstract class Tile
    {
        [DefaultValue(null)]
        public string HeaderText { get; set; }

        [DefaultValue(null)]
        public string Content { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(HeaderText) ? GetType().Name : HeaderText;
        }
    }
}
