// Stand-in for the report runtime's engine (CrystalDecisions.CrystalReports.Engine), which can't be had here.
// It holds only the members the importer calls. The real runtime reads its own binary report files; this
// stand-in reads a plain XML description of a report instead:
//   <Report><Database><Table name="" location="" /></Database>
//     <Section name="" kind="Detail" height="">
//       <Text name="" left="" top="" width="" height="">text</Text>
//       <Field name="" left="" top="" width="" height="" source="{Table.Column}" />
//     </Section></Report>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum OpenReportMethod { OpenReportByDefault, OpenReportByTempCopy }

    public enum AreaSectionKind { ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, PageFooter, ReportFooter }

    public enum ReportObjectKind { TextObject, FieldObject }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>A report loaded from a file.</summary>
    public class ReportDocument : IDisposable
    {
        public ReportDefinition ReportDefinition { get; private set; }
        public Database Database { get; private set; }

        public void Load(string filename)
        {
            Load(filename, OpenReportMethod.OpenReportByDefault);
        }

        public void Load(string filename, OpenReportMethod openMethod)
        {
            if (!File.Exists(filename))
                throw new LoadSaveReportException("Load report failed: " + filename);
            var path = filename;
            if (openMethod == OpenReportMethod.OpenReportByTempCopy)
            {
                path = Path.GetTempFileName();
                File.Copy(filename, path, true);
            }
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (Exception ex)
            {
                throw new LoadSaveReportException("Invalid report file: " + ex.Message);
            }
            finally
            {
                if (path != filename)
                    File.Delete(path);
            }
            Database = new Database(root.Elements("Database").Elements("Table")
                .Select(t => new Table((string)t.Attribute("name"), (string)t.Attribute("location"))).ToList());
            ReportDefinition = new ReportDefinition(root.Elements("Section").Select(s => new Section(s)).ToList());
        }

        public void Close()
        {
            ReportDefinition = null;
            Database = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class LoadSaveReportException : Exception
    {
        public LoadSaveReportException(string message) : base(message) { }
    }

    public class ReportDefinition
    {
        internal ReportDefinition(List<Section> sections) { Sections = sections; }
        public List<Section> Sections { get; private set; }
    }

    public class Database
    {
        internal Database(List<Table> tables) { Tables = tables; }
        public List<Table> Tables { get; private set; }
    }

    public class Table
    {
        internal Table(string name, string location) { Name = name; Location = location ?? name; }
        public string Name { get; private set; }
        public string Location { get; private set; }
    }

    public class Section
    {
        internal Section(XElement e)
        {
            Name = (string)e.Attribute("name");
            Kind = (AreaSectionKind)Enum.Parse(typeof(AreaSectionKind), (string)e.Attribute("kind") ?? "Detail");
            Height = (int?)e.Attribute("height") ?? 0;
            // Every child element other than Text becomes a FieldObject, whereas the real engine
            // also has other object kinds such as lines, boxes and pictures.
            ReportObjects = e.Elements().Select(o => o.Name == "Text" ? (ReportObject)new TextObject(o) : new FieldObject(o)).ToList();
        }

        public string Name { get; private set; }
        public AreaSectionKind Kind { get; private set; }
        public int Height { get; private set; }
        public List<ReportObject> ReportObjects { get; private set; }
    }

    public abstract class ReportObject
    {
        internal ReportObject(XElement e, ReportObjectKind kind)
        {
            Name = (string)e.Attribute("name");
            Kind = kind;
            Left = (int?)e.Attribute("left") ?? 0;
            Top = (int?)e.Attribute("top") ?? 0;
            Width = (int?)e.Attribute("width") ?? 0;
            Height = (int?)e.Attribute("height") ?? 0;
        }

        public string Name { get; private set; }
        public ReportObjectKind Kind { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class TextObject : ReportObject
    {
        internal TextObject(XElement e) : base(e, ReportObjectKind.TextObject) { Text = e.Value; }
        public string Text { get; private set; }
    }

    public class FieldObject : ReportObject
    {
        internal FieldObject(XElement e) : base(e, ReportObjectKind.FieldObject) { DataSource = new FieldDefinition((string)e.Attribute("source")); }
        public FieldDefinition DataSource { get; private set; }
    }

    public class FieldDefinition
    {
        internal FieldDefinition(string formulaName) { FormulaName = formulaName; }
        public string FormulaName { get; private set; }
    }
}
