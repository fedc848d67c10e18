using System.Collections.Generic;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The design model of the FlexSheet control, with the sheets it starts with.
    /// </summary>
    internal class FlexSheet : Component
    {
        readonly List<Sheet.Sheet> _appendedSheets = new List<Sheet.Sheet>();

        public FlexSheet()
            : base("FlexSheet")
        {
        }

        public IList<Sheet.Sheet> AppendedSheets
        {
            get { return _appendedSheets; }
        }
    }
}
