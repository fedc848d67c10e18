using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Writes the grid to XML (styles, columns, row sizes, cell values with their types) and reads it back.
	/// </summary>
	internal class GridXmlSerializer
	{
		private C1FlexGridBase _grid;

		internal GridXmlSerializer(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		internal void Save(XmlWriter w)
		{
			RowCollection rows = _grid.Rows;
			w.WriteStartElement("C1FlexGrid");
			w.WriteElementString("Styles", _grid.Styles.BuildString(false));
			w.WriteElementString("ColumnInfo", _grid.Cols.BuildString(false));
			w.WriteStartElement("Rows");
			// Numbers are written in the invariant culture so Load parses them on any locale.
			w.WriteAttributeString("Count", rows.Count.ToString(CultureInfo.InvariantCulture));
			w.WriteAttributeString("Fixed", rows.Fixed.ToString(CultureInfo.InvariantCulture));
			for (int r = 0; r < rows.Count; r++)
			{
				// Visible rows with a negative Height are skipped; only other heights and hidden
				// rows are written.
				if (rows[r].Height < 0 && rows[r].Visible)
					continue;
				w.WriteStartElement("Row");
				w.WriteAttributeString("Index", r.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("Height", rows[r].Height.ToString(CultureInfo.InvariantCulture));
				if (!rows[r].Visible)
					w.WriteAttributeString("Visible", "False");
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteStartElement("Cells");
			for (int r = 0; r < rows.Count; r++)
			{
				for (int c = 0; c < _grid.Cols.Count; c++)
				{
					object value = _grid.GetData(r, c);
					// Null and DBNull cells are not written, so on Load those cells keep their
					// current value.
					if (value == null || value is DBNull)
						continue;
					w.WriteStartElement("Cell");
					w.WriteAttributeString("Row", r.ToString(CultureInfo.InvariantCulture));
					w.WriteAttributeString("Col", c.ToString(CultureInfo.InvariantCulture));
					// Strings get no Type attribute; Load keeps the text of such cells as a
					// string.
					if (!(value is string))
						w.WriteAttributeString("Type", value.GetType().FullName);
					w.WriteString(TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value));
					w.WriteEndElement();
				}
			}
			w.WriteEndElement();
			w.WriteEndElement();
		}

		internal void Load(XmlNode node)
		{
			// Load accepts a document, the C1FlexGrid element, or any node under which
			// "//C1FlexGrid" can be found.
			XmlNode root = node is XmlDocument ? ((XmlDocument)node).DocumentElement : node;
			if (root == null || root.Name != "C1FlexGrid")
				root = node.SelectSingleNode("//C1FlexGrid");
			if (root == null)
				return;
			// EndUpdate runs in finally, so a parse error that throws out of Load still ends the
			// update.
			_grid.BeginUpdate();
			try
			{
				XmlNode n = root.SelectSingleNode("Styles");
				if (n != null && n.InnerText.Length > 0)
					_grid.Styles.ParseString(n.InnerText);
				n = root.SelectSingleNode("ColumnInfo");
				if (n != null)
					_grid.Cols.ParseString(_grid, n.InnerText);
				n = root.SelectSingleNode("Rows");
				if (n != null)
				{
					// Count and Fixed are set before the Row entries so their indexes refer to
					// existing rows.
					_grid.Rows.Count = int.Parse(n.Attributes["Count"].Value, CultureInfo.InvariantCulture);
					_grid.Rows.Fixed = int.Parse(n.Attributes["Fixed"].Value, CultureInfo.InvariantCulture);
					foreach (XmlNode rn in n.SelectNodes("Row"))
					{
						Row row = _grid.Rows[int.Parse(rn.Attributes["Index"].Value, CultureInfo.InvariantCulture)];
						row.Height = int.Parse(rn.Attributes["Height"].Value, CultureInfo.InvariantCulture);
						// The mere presence of Visible hides the row, whatever its value.
						row.Visible = rn.Attributes["Visible"] == null;
					}
				}
				foreach (XmlNode cn in root.SelectNodes("Cells/Cell"))
				{
					int r = int.Parse(cn.Attributes["Row"].Value, CultureInfo.InvariantCulture);
					int c = int.Parse(cn.Attributes["Col"].Value, CultureInfo.InvariantCulture);
					object value = cn.InnerText;
					XmlAttribute type = cn.Attributes["Type"];
					// If Type.GetType cannot resolve the full name, t is null and the cell keeps
					// the text as a string.
					Type t = type != null ? Type.GetType(type.Value) : null;
					if (t != null)
						value = TypeDescriptor.GetConverter(t).ConvertFromInvariantString((string)value);
					_grid.SetData(r, c, value, false);
				}
			}
			finally
			{
				_grid.EndUpdate();
			}
		}
	}
}
