// Stand-in for the older designer API (Microsoft.Windows.Design.Extensibility) that some theme tables use: the same table,
// keyed by Type. Built on the stand-in's Microsoft.VisualStudio.DesignTools.Extensibility classes.
using System;
using System.Collections.Generic;

namespace Microsoft.Windows.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxBrowsableAttribute : Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute
    {
        public static new readonly ToolboxBrowsableAttribute Yes = new ToolboxBrowsableAttribute(true);
        public static new readonly ToolboxBrowsableAttribute No = new ToolboxBrowsableAttribute(false);

        public ToolboxBrowsableAttribute(bool browsable) : base(browsable) { }
    }
}

namespace Microsoft.Windows.Design.Metadata
{
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ProvideMetadataAttribute : Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadataAttribute
    {
        public ProvideMetadataAttribute(Type metadataProviderType) : base(metadataProviderType) { }
    }

    public sealed class AttributeTable : Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.AttributeTable
    {
        internal AttributeTable(Dictionary<string, Dictionary<string, List<Attribute>>> types) : base(types) { }
    }

    public sealed class AttributeTableBuilder : Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.AttributeTableBuilder
    {
        /// <summary>
        /// Keyed by full name here, not by Type as in the designer; equally named types share one
        /// entry.
        /// </summary>
        public void AddCustomAttributes(Type type, params Attribute[] attributes)
        {
            AddCustomAttributes(type.FullName, attributes);
        }

        public new AttributeTable CreateTable()
        {
            return new AttributeTable(Copy());
        }
    }
}
