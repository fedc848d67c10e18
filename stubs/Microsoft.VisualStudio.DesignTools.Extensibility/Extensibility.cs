// Stand-in for the XAML designer's extensibility API (Microsoft.VisualStudio.DesignTools.Extensibility), which only the
// designer host carries. It holds the members the design assemblies call, plus the few a host calls to read a table and
// to run its features; the model is kept in memory.
using System;

namespace Microsoft.VisualStudio.DesignTools.Extensibility
{
    /// <summary>Shows or hides a type in the toolbox.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ToolboxBrowsableAttribute : Attribute
    {
        public static readonly ToolboxBrowsableAttribute Yes = new ToolboxBrowsableAttribute(true);
        public static readonly ToolboxBrowsableAttribute No = new ToolboxBrowsableAttribute(false);

        public ToolboxBrowsableAttribute(bool browsable) { Browsable = browsable; }

        public bool Browsable { get; private set; }
    }

    /// <summary>The toolbox category (a path such as "Product/Panels") a type is listed under.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxCategoryAttribute : Attribute
    {
        public ToolboxCategoryAttribute(string categoryPath, bool alwaysShows)
        {
            CategoryPath = categoryPath;
            AlwaysShows = alwaysShows;
        }

        public string CategoryPath { get; private set; }

        public bool AlwaysShows { get; private set; }
    }

    /// <summary>The designer's context handed to features.</summary>
    public class EditingContext
    {
    }
}
