using System.Windows;
using System.Xml;
using C1.WPF.Grid;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// What a printed report of a <see cref="FlexPivotPage"/> holds and how its pages look. Header and footer texts may hold
    /// the tokens &amp;[Page], &amp;[PageCount], &amp;[Date], &amp;[Time] and &amp;[ViewTitle].
    /// </summary>
    public class ReportOptions
    {
        public ReportOptions()
        {
            // New options print all three parts with both separators and a margin of 10 on every
            // side. Padding and the scales start at their zero values.
            IncludeGrid = IncludeChart = IncludeRawData = true;
            ShowHeaderSeparator = ShowFooterSeparator = true;
            Margin = new Thickness(10);
        }

        public string HeaderLeft { get; set; }
        public string HeaderCenter { get; set; }
        public string HeaderRight { get; set; }
        public string FooterLeft { get; set; }
        public string FooterCenter { get; set; }
        public string FooterRight { get; set; }
        public bool ShowHeaderSeparator { get; set; }
        public bool ShowFooterSeparator { get; set; }
        /// <summary>Gets or sets the page margins (the report adds room for header and footer).</summary>
        public Thickness Margin { get; set; }
        /// <summary>Gets or sets the room between the header, the footer and the content.</summary>
        public Thickness Padding { get; set; }
        public bool IncludeGrid { get; set; }
        public bool IncludeChart { get; set; }
        public bool IncludeRawData { get; set; }
        public GridScaleMode GridScale { get; set; }
        public GridScaleMode ChartScale { get; set; }
        public GridScaleMode RawDataScale { get; set; }

        /// <summary>Writes the options as a PivotPrintDocument element.</summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("PivotPrintDocument");
            // Null texts are written as empty attributes, so they read back as empty strings, not
            // null.
            writer.WriteAttributeString("HeaderLeft", HeaderLeft ?? string.Empty);
            writer.WriteAttributeString("HeaderCenter", HeaderCenter ?? string.Empty);
            writer.WriteAttributeString("HeaderRight", HeaderRight ?? string.Empty);
            writer.WriteAttributeString("FooterLeft", FooterLeft ?? string.Empty);
            writer.WriteAttributeString("FooterCenter", FooterCenter ?? string.Empty);
            writer.WriteAttributeString("FooterRight", FooterRight ?? string.Empty);
            // bool.ToString gives "True" or "False", which GetBoolAttribute reads back.
            writer.WriteAttributeString("ShowHeaderSeparator", ShowHeaderSeparator.ToString());
            writer.WriteAttributeString("ShowFooterSeparator", ShowFooterSeparator.ToString());
            // The invariant culture keeps the separators and decimal points readable by
            // ConvertFromInvariantString on any machine.
            writer.WriteAttributeString("Margin", new ThicknessConverter().ConvertToInvariantString(Margin));
            writer.WriteAttributeString("Padding", new ThicknessConverter().ConvertToInvariantString(Padding));
            writer.WriteAttributeString("IncludeGrid", IncludeGrid.ToString());
            writer.WriteAttributeString("IncludeChart", IncludeChart.ToString());
            writer.WriteAttributeString("IncludeRawData", IncludeRawData.ToString());
            // Scales are written by name and read back only by exact name, so renaming a
            // GridScaleMode member drops saved values.
            writer.WriteAttributeString("GridScale", GridScale.ToString());
            writer.WriteAttributeString("ChartScale", ChartScale.ToString());
            writer.WriteAttributeString("RawDataScale", RawDataScale.ToString());
            writer.WriteEndElement();
        }

        /// <summary>Reads the options written by <see cref="WriteXml"/>; missing attributes keep their values.</summary>
        public void ReadXml(XmlReader reader)
        {
            // Positions the reader on the element whose attributes are read. The reader is left
            // there, not read past.
            reader.MoveToContent();
            HeaderLeft = reader.GetAttribute("HeaderLeft") ?? HeaderLeft;
            HeaderCenter = reader.GetAttribute("HeaderCenter") ?? HeaderCenter;
            HeaderRight = reader.GetAttribute("HeaderRight") ?? HeaderRight;
            FooterLeft = reader.GetAttribute("FooterLeft") ?? FooterLeft;
            FooterCenter = reader.GetAttribute("FooterCenter") ?? FooterCenter;
            FooterRight = reader.GetAttribute("FooterRight") ?? FooterRight;
            ShowHeaderSeparator = XmlHelper.GetBoolAttribute(reader, "ShowHeaderSeparator", ShowHeaderSeparator);
            ShowFooterSeparator = XmlHelper.GetBoolAttribute(reader, "ShowFooterSeparator", ShowFooterSeparator);
            var tc = new ThicknessConverter();
            // Malformed margins throw here instead of keeping the old value, unlike the bool and
            // enum reads. A single value, such as "10", sets all four sides.
            if (reader.GetAttribute("Margin") != null) Margin = (Thickness)tc.ConvertFromInvariantString(reader.GetAttribute("Margin"));
            if (reader.GetAttribute("Padding") != null) Padding = (Thickness)tc.ConvertFromInvariantString(reader.GetAttribute("Padding"));
            IncludeGrid = XmlHelper.GetBoolAttribute(reader, "IncludeGrid", IncludeGrid);
            IncludeChart = XmlHelper.GetBoolAttribute(reader, "IncludeChart", IncludeChart);
            IncludeRawData = XmlHelper.GetBoolAttribute(reader, "IncludeRawData", IncludeRawData);
            // The cast is needed because GetEnumAttribute returns object.
            GridScale = (GridScaleMode)XmlHelper.GetEnumAttribute(reader, "GridScale", GridScale);
            ChartScale = (GridScaleMode)XmlHelper.GetEnumAttribute(reader, "ChartScale", ChartScale);
            RawDataScale = (GridScaleMode)XmlHelper.GetEnumAttribute(reader, "RawDataScale", RawDataScale);
        }
    }
}
