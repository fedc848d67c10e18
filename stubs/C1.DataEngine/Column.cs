// Stand-in for C1.DataEngine's Column: a column's name and .NET type.
using System;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace C1.DataEngine
{
    /// <summary>
    /// A column of a table or query: its name and the full name of its .NET type.
    /// </summary>
    public class Column
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string DataType { get; set; }

        [XmlIgnore, JsonIgnore]
        public Type Type => System.Type.GetType(DataType) ?? typeof(object);
    }
}
