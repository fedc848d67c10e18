using System.ComponentModel;

namespace C1.Web.Mvc.MultiRow
{
    /// <summary>
    /// A cell of a multi-row layout group.
    /// </summary>
    internal class Cell
    {
        [DefaultValue(null)]
        public string Binding { get; set; }

        [DefaultValue(null)]
        public string Header { get; set; }

        [DefaultValue(1)]
        public int Colspan { get; set; } = 1;

        public override string ToString()
        {
            return Header ?? Binding ?? "Cell";
        }
    }
}
