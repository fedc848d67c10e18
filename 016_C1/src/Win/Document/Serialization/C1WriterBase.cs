using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Writes objects as report XML: one element a property, an object's properties nested in its
	/// element, a collection's items as child elements.
	/// </summary>
	public class C1WriterBase
	{
		/// <summary>The element name of an item written without its type name.</summary>
		internal const string c_Item = "Item";
		/// <summary>The attribute that marks a null string.</summary>
		internal const string c_Null = "Null";

		private readonly XmlWriter _writer;

		public C1WriterBase(XmlWriter writer)
		{
			_writer = writer;
		}

		public void WriteString(string name, string value)
		{
			_writer.WriteStartElement(name);
			if (value == null)
				_writer.WriteAttributeString(c_Null, "1");
			else
				_writer.WriteString(value);
			_writer.WriteEndElement();
		}

		public void WriteIfNotNullOrEmpty(string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
				WriteString(name, value);
		}

		/// <summary>Writes the value unless it equals <paramref name="defValue"/>.</summary>
		public void WriteDouble(string name, double value, double defValue)
		{
			if (value != defValue)
				WriteString(name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>Writes the value unless it equals <paramref name="defValue"/>.</summary>
		public void WriteEnum<T>(string name, T value, T defValue) where T : struct
		{
			if (!value.Equals(defValue))
				WriteString(name, value.ToString());
		}

		/// <summary>Writes the value unless it is null.</summary>
		public void WriteNullableEnum<T>(string name, T? value) where T : struct
		{
			if (value.HasValue)
				WriteString(name, value.Value.ToString());
		}

		public void WriteObject(string name, IC1Serializable obj)
		{
			_writer.WriteStartElement(name);
			obj.Serialize(this);
			_writer.WriteEndElement();
		}

		public void WriteCollection(string name, IEnumerable items)
		{
			WriteCollection(name, items, false, false, false, false);
		}

		/// <summary>
		/// Writes a collection of strings or serializable objects.
		/// </summary>
		/// <param name="name">The element name.</param>
		/// <param name="items">The items.</param>
		/// <param name="writeIfEmpty">Whether an empty collection is written (else nothing is).</param>
		/// <param name="skipNulls">Whether null items are left out (else a null string is marked null).</param>
		/// <param name="writeCount">Whether the number of items is written as an attribute.</param>
		/// <param name="writeTypeNames">Whether each object's element is named by its type's full name,
		/// so the reader can create that type (else "Item", read as the collection's item type).</param>
		public void WriteCollection(string name, IEnumerable items, bool writeIfEmpty, bool skipNulls, bool writeCount, bool writeTypeNames)
		{
			var list = new ArrayList();
			if (items != null)
			{
				foreach (object item in items)
					if (item != null || !skipNulls)
						list.Add(item);
			}
			if (list.Count == 0 && !writeIfEmpty)
				return;

			_writer.WriteStartElement(name);
			if (writeCount)
				_writer.WriteAttributeString("Count", list.Count.ToString(CultureInfo.InvariantCulture));
			foreach (object item in list)
			{
				var obj = item as IC1Serializable;
				if (obj != null)
					WriteObject(writeTypeNames ? obj.GetType().FullName : c_Item, obj);
				else
					WriteString(c_Item, item == null ? null : Convert.ToString(item, CultureInfo.InvariantCulture));
			}
			_writer.WriteEndElement();
		}
	}
}
