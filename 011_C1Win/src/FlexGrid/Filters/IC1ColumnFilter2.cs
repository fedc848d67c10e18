using System;
using System.Xml;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter that writes its definition to XML and reads it back (so custom filters are saved with the grid's filter definition).
    /// </summary>
    public interface IC1ColumnFilter2 : IC1ColumnFilter
    {
        /// <summary>Writes the definition.</summary>
        void WriteXmlDefinition(XmlWriter writer);

        /// <summary>Reads the definition.</summary>
        void ReadXmlDefinition(XmlReader reader);
    }
}
