// Stand-in for C1.DataEngine's workspace metadata: the tables and queries a folder holds (metadata.xml).
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace C1.DataEngine
{
    /// <summary>
    /// The base tables and queries of a workspace, kept in its folder as metadata.xml.
    /// </summary>
    [XmlRoot("Workspace")]
    public class Metadata
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Metadata));

        public List<DataSource> BaseTables { get; set; } = new List<DataSource>();

        public List<DataSource> Queries { get; set; } = new List<DataSource>();

        /// <summary>
        /// Reads the metadata file; a folder with none has no tables and queries yet.
        /// </summary>
        public static async Task<Metadata> Load(string file)
        {
            if (!File.Exists(file))
            {
                return new Metadata();
            }
            using (var reader = new StringReader(await Task.Run(() => File.ReadAllText(file))))
            {
                return (Metadata)Serializer.Deserialize(reader);
            }
        }

        public void Save(string file)
        {
            using (var stream = File.Create(file))
            {
                Serializer.Serialize(stream, this);
            }
        }
    }
}
