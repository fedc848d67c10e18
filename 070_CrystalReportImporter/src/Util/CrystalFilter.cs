using System;
using System.IO;
using System.Linq;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace ReportDesignerApp.Util
{
    /// <summary>
    /// Imports a report of the report runtime and writes it as a report definition (XML).
    /// </summary>
    public static class CrystalFilter
    {
        /// <summary>
        /// Reads the report <paramref name="reportFile"/> and writes its definition to <paramref name="outputFile"/>
        /// under the name <paramref name="reportName"/>. With <paramref name="ras"/> the report is opened from a
        /// temporary copy, as the report application server opens it.
        /// </summary>
        public static void DoImport(string reportFile, string outputFile, string reportName, bool ras)
        {
            // Disposing the document closes the report, so all reading happens inside this block.
            using (var doc = new ReportDocument())
            {
                if (ras)
                    doc.Load(reportFile, OpenReportMethod.OpenReportByTempCopy);
                else
                    doc.Load(reportFile);

                var settings = new XmlWriterSettings { Indent = true };
                // An existing output file is overwritten. The using block flushes and closes it.
                using (var writer = XmlWriter.Create(outputFile, settings))
                {
                    // The definition holds one Report inside a Reports root, closed by the two
                    // final WriteEndElement calls.
                    writer.WriteStartElement("Reports");
                    writer.WriteStartElement("Report");
                    writer.WriteElementString("Name", reportName);

                    writer.WriteStartElement("DataSource");
                    // Table locations are joined with ", ": tables at "Orders" and "Customers"
                    // give "Orders, Customers", and no tables give an empty string.
                    writer.WriteElementString("RecordSource", string.Join(", ", doc.Database.Tables.Select(t => t.Location)));
                    writer.WriteEndElement();

                    writer.WriteStartElement("Sections");
                    // All Section elements come before all Field elements, and fields follow the
                    // same section order.
                    foreach (var section in doc.ReportDefinition.Sections)
                    {
                        writer.WriteStartElement("Section");
                        writer.WriteElementString("Name", section.Name);
                        writer.WriteElementString("Type", section.Kind.ToString());
                        // Sizes and positions use the current culture's number formatting.
                        writer.WriteElementString("Height", section.Height.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("Fields");
                    foreach (var section in doc.ReportDefinition.Sections)
                        foreach (var obj in section.ReportObjects)
                            WriteField(writer, section, obj);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }

        private static void WriteField(XmlWriter writer, Section section, ReportObject obj)
        {
            writer.WriteStartElement("Field");
            writer.WriteElementString("Name", obj.Name);
            writer.WriteElementString("Section", section.Name);
            writer.WriteElementString("Left", obj.Left.ToString());
            writer.WriteElementString("Top", obj.Top.ToString());
            writer.WriteElementString("Width", obj.Width.ToString());
            writer.WriteElementString("Height", obj.Height.ToString());
            // Other object kinds keep only name, section and bounds.
            switch (obj.Kind)
            {
                case ReportObjectKind.TextObject:
                    writer.WriteElementString("Text", ((TextObject)obj).Text);
                    break;
                case ReportObjectKind.FieldObject:
                    // a database field "{Table.Column}" becomes a calculated field on "Table.Column"
                    writer.WriteElementString("Text", ((FieldObject)obj).DataSource.FormulaName.Trim('{', '}'));
                    writer.WriteElementString("Calculated", "-1");
                    break;
            }
            writer.WriteEndElement();
        }
    }
}
