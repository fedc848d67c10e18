using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using C1.Win.Util;

namespace C1.Framework
{
	/// <summary>
	/// A collection of <see cref="Style"/> elements.
	/// </summary>
	/// <remarks>Can be serialized by use of <see cref="ReadXml()"/> and <see cref="WriteXml()"/> methods.</remarks>
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class Theme: System.Collections.ObjectModel.KeyedCollection<string, Style>
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the Theme class.
		/// </summary>
		/// <param name="name">The name of the delivered theme.</param>
		public Theme(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Initializes a new instance of the Theme class.
		/// </summary>
		public Theme(): this(String.Empty)
		{
		}

		#endregion Constructor

		#region Public Properties

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Save list of themes to theme file.
		/// </summary>
		/// <param name="themes">Array of Theme objects.</param>
		/// <param name="fileName">The theme file name.</param>
		public static void SaveThemes(Theme[] themes, string fileName)
		{
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				// write root tag element
				writer.WriteStartElement("Theme");
				// store themes
				foreach (Theme theme in themes)
				{
					theme.WriteXml(writer);
				}
				// end root tag element
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Load list of themes from theme file.
		/// </summary>
		/// <param name="fileName">The theme file name.</param>
		/// <returns>Array of <see cref="Theme"/> objects.</returns>
		public static Theme[] LoadThemes(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			// Entity resolution is off, so DTD external references in the file are not fetched
			// while loading.
			doc.XmlResolver = null;
			// Load the file.
			doc.Load(fileName);

			// Only direct child elements named Theme under the root are read; a file whose root is
			// itself a single Theme yields an empty array.
			XmlNodeList list = doc.DocumentElement.SelectNodes("Theme");
			List<Theme> themes = new List<Theme>();
			foreach (XmlNode node in list)
			{
				var theme = new Theme();
				// Each theme reads from its own node, so image index references are resolved only
				// within that theme.
				theme.ReadXml(new XmlNodeReader(node));
				themes.Add(theme);
			}
			return themes.ToArray();
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Theme");

			if (!string.IsNullOrEmpty(Name))
			{
				writer.WriteAttributeString("name", Name);
			}
			if (!string.IsNullOrEmpty(ComponentType))
			{
				writer.WriteAttributeString("componentType", ComponentType);
			}

			// The image list is shared between writing and reading; clearing it here makes image
			// indexes start at zero for each theme.
			_images.Clear();

			if (this.Count > 0)
			{
				writer.WriteStartElement("Styles");
				foreach (Style s in this)
				{
					writer.WriteStartElement("Style");
					writer.WriteAttributeString("name", s.Name);
					WriteStyle(writer, s, _images, null);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			WriteCustomData(writer);

			writer.WriteEndElement();

			// Cleared again so the theme does not keep references to images after serialization.
			_images.Clear();
		}

		public virtual void ReadXml(XmlReader reader)
		{
			var doc = new XmlDocument();
			XmlNode node = doc.ReadNode(reader);
			// ReadNode consumes the current node of the reader; the reader must be positioned on
			// the Theme element, not before the XML declaration of an arbitrary document.
			if (node == null || node.Name != "Theme")
			{
				throw new IOException("Cannot find Theme node.");
			}

			XmlAttribute attr = node.Attributes["componentType"];
			// A missing componentType attribute is accepted, and a base Theme with an empty
			// ComponentType accepts any persisted type.
			if (attr != null && attr.Value != ComponentType && !string.IsNullOrEmpty(ComponentType))
			{
				throw new IOException(String.Format(
					"Component type mismatch: persisted info is for '{0}' and this theme is for '{1}'.",
					attr.Value, ComponentType));
			}

			// Existing styles are removed only after the root node has been validated, so a bad
			// input leaves the theme unchanged.
			Clear();
			Name = String.Empty;

			attr = node.Attributes["name"];
			if (attr != null)
			{
				Name = attr.Value;
			}

			_images.Clear();

			XmlNodeList nodeList = node.SelectNodes("Styles/Style");
			foreach (XmlNode n in nodeList)
			{
				// Add uses the style name as key, so two persisted styles with the same name make
				// the keyed collection throw.
				Add(ReadStyle(n, _images, null));
			}

			ReadCustomData(node);

			_images.Clear();
		}

		/// <summary>
		/// Serializes current theme to the specified file.
		/// </summary>
		/// <param name="fileName">The file to save the theme to.</param>
		public void WriteXml(string fileName)
		{
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				WriteXml(writer);
			}
		}

		/// <summary>
		/// Serializes current theme to the specified stream.
		/// </summary>
		/// <param name="stream">The stream to save the theme to.</param>
		public void WriteXml(Stream stream)
		{
			using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				WriteXml(writer);
			}
		}

		/// <summary>
		/// Deserializes theme from the specified file.
		/// </summary>
		/// <param name="fileName">The file to load the theme from.</param>
		public void ReadXml(string fileName)
		{
			using (XmlReader reader = new XmlTextReader(fileName) { XmlResolver = null })
			{
				ReadXml(reader);
			}
		}

		/// <summary>
		/// Deserializes theme from the specified stream.
		/// </summary>
		/// <param name="stream">The stream to load the theme from.</param>
		public void ReadXml(Stream stream)
		{
			using (XmlReader reader = new XmlTextReader(stream) { XmlResolver = null })
			{
				ReadXml(reader);
			}
		}

		/// <summary>
		/// Deserializes theme from the specified XML node.
		/// </summary>
		/// <param name="node">The XML node to load the theme from.</param>
		public void ReadXml(XmlNode node)
		{
			using (XmlNodeReader reader = new XmlNodeReader(node))
			{
				ReadXml(reader);
			}
		}

		/// <summary>
		/// Deserializes theme from the specified string.
		/// </summary>
		/// <param name="xmlString">The string that contains the xml to load the theme from.</param>
		public void ReadXmlString(string xmlString)
		{
			using (TextReader strReader = new StringReader(xmlString))
			{
				using (XmlReader reader = new XmlTextReader(strReader) { XmlResolver = null })
				{
					ReadXml(reader);
				}
			}
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Gets the component type this theme was designed for.
		/// </summary>
		/// <remarks>Used by theme manager to assure theme type.</remarks>
		protected virtual string ComponentType
		{
			get { return String.Empty; }
		}

		protected virtual void WriteCustomData(XmlWriter writer)
		{
		}

		protected virtual void ReadCustomData(XmlNode node)
		{
		}

		/// <summary>
		/// An image that was already written is stored as an index into the images written so far,
		/// e.g. the third distinct image reused later becomes index="2"; the reader must rebuild
		/// the list in the same order.
		/// </summary>
		protected virtual void SaveImage(XmlWriter writer, string propertyName, Image image)
		{
			int ix = _images.IndexOf(image);
			if (ix > -1)
			{
				writer.WriteStartElement(propertyName);
				writer.WriteAttributeString("index", ix.ToString());
				writer.WriteEndElement();
			}
			else
			{
				_images.Add(image);
				writer.WriteStartElement(propertyName);
				BinarySerializer.SaveImage(writer, image);
				writer.WriteEndElement();
			}
		}

		protected virtual Image LoadImage(XmlNode node)
		{
			int ix;
			XmlAttribute indexAttribute = node.Attributes["index"];
			// An index that is not a number falls through to loading image data; a number outside
			// the list throws.
			if (indexAttribute != null && Int32.TryParse(indexAttribute.Value, out ix))
			{
				return _images[ix];
			}

			Image image = BinarySerializer.LoadImage(node);
			// Every newly loaded image is appended, even one that was written inline twice,
			// keeping indexes aligned with the writer.
			_images.Add(image);
			return image;
		}

		protected override string GetKeyForItem(Style style)
		{
			return style.Name;
		}

		#endregion Protected Methods

		#region Private Methods

		private void WriteStyle(XmlWriter writer, Style style, List<Image> images, Style parentStyle)
		{
			foreach (PropertyInfo pi in GetStyleProperties())
			{
				var value = pi.GetValue(style, _noIndex);
				if (value != null)
				{
					object defaultValue = null;
					// For a nested style the parent's value acts as the default, so only
					// properties that differ from the parent are written.
					if (parentStyle != null)
					{
						defaultValue = pi.GetValue(parentStyle, _noIndex);
					}
					else
					{
						object[] attrs = pi.GetCustomAttributes(typeof(DefaultValueAttribute), true);
						if (attrs.Length > 0)
						{
							defaultValue = ((DefaultValueAttribute)attrs[0]).Value;
						}
					}
					if (!Object.Equals(value, defaultValue))
					{
						if (pi.PropertyType == typeof(Image))
						{
							SaveImage(writer, pi.Name, (Image)value);
						}
						else if (pi.PropertyType == typeof(Style))
						{
							// Only one level of nested styles is written; styles inside a nested
							// style are skipped.
							if (parentStyle == null)
							{
								writer.WriteStartElement(pi.Name);
								WriteStyle(writer, (Style)value, images, style);
								writer.WriteEndElement();
							}
						}
						else
						{
							var converter = GetTypeConverter(pi);
							string convertedValue = converter.ConvertToInvariantString(value);
							writer.WriteElementString(pi.Name, convertedValue);
						}
					}
				}
			}
		}

		private Style ReadStyle(XmlNode node, List<Image> images, Style parentStyle)
		{
			// A nested style starts as a copy of its parent, so properties absent in the XML
			// inherit the parent's values.
			Style style = parentStyle == null ? new Style() : parentStyle.Clone();
			// Unlocked while reading so setters can be applied; the persisted Locked value is
			// applied only at the end, and only for top-level styles.
			style.Locked = false;
			style.Name = String.Empty;
			bool locked = false;

			XmlAttribute attr = node.Attributes["name"];
			if (attr != null && parentStyle == null)
			{
				style.Name = attr.Value;
			}

			foreach (PropertyInfo pi in GetStyleProperties())
			{
				XmlNode childNode = node.SelectSingleNode(pi.Name);
				if (childNode != null)
				{
					if (pi.PropertyType == typeof(Image))
					{
						Image image;
						if (!_preloadedImages.TryGetValue(childNode, out image))
						{
							image = LoadImage(childNode);
						}
						pi.SetValue(style, image, _noIndex);
					}
					else if (pi.PropertyType == typeof(Style))
					{
						// Images of the nested style are loaded here so indexes follow the writer's order.
						if (parentStyle == null)
						{
							foreach (PropertyInfo ipi in GetStyleProperties())
							{
								XmlNode imageNode = ipi.PropertyType == typeof(Image) ? childNode.SelectSingleNode(ipi.Name) : null;
								if (imageNode != null)
								{
									_preloadedImages[imageNode] = LoadImage(imageNode);
								}
							}
						}
					}
					else
					{
						if (pi.Name == "Locked")
						{
							locked = (bool)TypeDescriptor.GetConverter(typeof(bool)).ConvertFromInvariantString(childNode.InnerText);
						}
						else
						{
							var converter = GetTypeConverter(pi);
							pi.SetValue(style, converter.ConvertFromInvariantString(childNode.InnerText), _noIndex);
						}
					}
				}
			}

			if (parentStyle == null)
			{
				foreach (PropertyInfo pi in GetStyleProperties())
				{
					if (pi.PropertyType == typeof(Style))
					{
						XmlNode childNode = node.SelectSingleNode(pi.Name);
						if (childNode != null)
						{
							Style childStyle = ReadStyle(childNode, images, style);
							pi.SetValue(style, childStyle, _noIndex);
						}
					}
				}

				_preloadedImages.Clear();
				style.Locked = locked;
			}

			return style;
		}

		private static PropertyInfo[] GetStyleProperties()
		{
			// The property list is computed once per process and cached; the check is not
			// synchronized, so concurrent first calls may each build it.
			if (_styleProperties == null)
			{
				List<PropertyInfo> list = new List<PropertyInfo>();
				foreach (PropertyInfo pi in typeof(Style).GetProperties())
				{
					if (IsSerializable(pi))
					{
						list.Add(pi);
					}
				}
				_styleProperties = list.ToArray();
			}
			return _styleProperties;
		}

		private static bool IsSerializable(PropertyInfo pi)
		{
			if (!pi.CanRead || !pi.CanWrite)
			{
				return false;
			}

			object[] attrs = pi.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
			if (attrs.Length > 0 && ((DesignerSerializationVisibilityAttribute)attrs[0]).Visibility == DesignerSerializationVisibility.Hidden)
			{
				return false;
			}

			return true;
		}

		private static TypeConverter GetTypeConverter(PropertyInfo pi)
		{
			if (pi.PropertyType == typeof(Thickness))
			{
				return new ThicknessConverter();
			}

			if (pi.PropertyType == typeof(Corners))
			{
				return new CornersConverter();
			}

			object[] attrs = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attrs.Length > 0)
			{
				// The converter type is resolved by name; a type that Type.GetType cannot find
				// makes CreateInstance throw.
				return (TypeConverter)Activator.CreateInstance(Type.GetType(((TypeConverterAttribute)attrs[0]).ConverterTypeName));
			}

			return TypeDescriptor.GetConverter(pi.PropertyType);
		}

		#endregion Private Methods

		#region Static fields

		private static PropertyInfo[] _styleProperties;
		/// <summary>
		/// Reused empty index argument for non-indexed property access.
		/// </summary>
		private static object[] _noIndex = new object[0];

		#endregion Static fields

		#region Members

		private string _name = String.Empty;
		private List<Image> _images = new List<Image>();
		private Dictionary<XmlNode, Image> _preloadedImages = new Dictionary<XmlNode, Image>();

		#endregion Members
	}
}
