using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A panel of input items laid out in rows. Given a data source, it shows the fields of the current
	/// record (creating a header, a navigator and an editor for each field when it has no items yet).
	/// </summary>
	[ToolboxItem(true)]
	[Designer("C1.Win.InputPanel.Design.C1InputPanelDesigner, C1.Win.InputPanel.5.Design, Version=5.0.20203.468")]
	public class C1InputPanel : XView, IInputComponent, ISupportInitialize
	{
		private readonly InputPanelElement _root = new InputPanelElement();
		private readonly InputComponentCollection _items;
		private object _dataSource;
		private string _dataMember = "";
		private CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
		private bool _readOnly;
		private bool _initializing;

		/// <summary>Initializes a new instance of the <see cref="C1InputPanel"/> class.</summary>
		public C1InputPanel()
		{
			_items = new InputComponentCollection(this);
			Element = _root;
			AutoSizeElement = AutoSizeElement.Width | AutoSizeElement.Height;
		}

		/// <summary>Gets the items of the panel.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public InputComponentCollection Items
		{
			get { return _items; }
		}

		/// <summary>Gets or sets the data source; with no items the panel creates them from its fields.</summary>
		[DefaultValue(null)]
		[AttributeProvider(typeof(IListSource))]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_dataSource == value)
					return;
				_dataSource = value;
				if (_dataSource != null && !_initializing && _items.Count == 0)
					CreateItems();
			}
		}

		/// <summary>Gets or sets the list of the data source to show.</summary>
		[DefaultValue("")]
		public string DataMember
		{
			get { return _dataMember; }
			set { _dataMember = value ?? ""; }
		}

		/// <summary>Gets or sets the culture the items format their values with.</summary>
		[Browsable(false)]
		public CultureInfo CultureInfo
		{
			get { return _cultureInfo; }
			set
			{
				_cultureInfo = value ?? CultureInfo.CurrentCulture;
				_items.UpdateCultureInfo();
			}
		}

		/// <summary>Gets or sets a value indicating whether no item's value can be changed.</summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				_items.UpdateReadOnly();
			}
		}

		/// <summary>Lays the items out again and repaints them.</summary>
		public void ReapplyTheme()
		{
			_root.SetDirty(true);
			Invalidate();
		}

		private void CreateItems()
		{
			var source = string.IsNullOrEmpty(_dataMember) ? _dataSource : ((CurrencyManager)BindingContext[_dataSource, _dataMember]).List;
			var manager = BindingContext[source] as CurrencyManager;
			if (manager == null)
				return;
			string title = (manager.List as ITypedList)?.GetListName(null);
			if (string.IsNullOrEmpty(title) && source is DataTable)
				title = ((DataTable)source).TableName;
			_items.Add(new InputGroupHeader { Text = string.IsNullOrEmpty(title) ? "Record" : title });
			_items.Add(new InputDataNavigator { DataSource = source });
			_items.Add(new InputSeparator());
			foreach (PropertyDescriptor field in manager.GetItemProperties())
			{
				_items.Add(new InputLabel { Text = field.DisplayName, Width = 100 });
				InputComponent editor = CreateEditor(Nullable.GetUnderlyingType(field.PropertyType) ?? field.PropertyType);
				editor.Break = true;
				editor.ReadOnly = field.IsReadOnly;
				editor.DataField = field.Name;
				editor.DataSource = source;
				_items.Add(editor);
			}
		}

		private static InputComponent CreateEditor(Type type)
		{
			if (type == typeof(bool))
				return new InputCheckBox();
			if (type == typeof(DateTime))
				return new InputDatePicker();
			if (type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long) || type == typeof(decimal)
				|| type == typeof(float) || type == typeof(double))
				return new InputNumericBox { DecimalPlaces = type == typeof(decimal) || type == typeof(float) || type == typeof(double) ? 2 : 0 };
			return new InputTextBox { Width = 160 };
		}

		#region Xml

		/// <summary>Saves the items (their kind and settings) to an XML file.</summary>
		public void Save(string fileName)
		{
			var settings = new XmlWriterSettings { Indent = true };
			using (var writer = XmlWriter.Create(fileName, settings))
			{
				writer.WriteStartElement("InputPanel");
				foreach (InputComponent item in _items)
				{
					writer.WriteStartElement(item.GetType().Name);
					WriteAttribute(writer, "Name", item.Name);
					WriteAttribute(writer, "Text", item.Text);
					WriteAttribute(writer, "DataField", item.DataField);
					if (item.Width > 0)
						writer.WriteAttributeString("Width", item.Width.ToString(CultureInfo.InvariantCulture));
					if (item.Break)
						writer.WriteAttributeString("Break", "true");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private static void WriteAttribute(XmlWriter writer, string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
				writer.WriteAttributeString(name, value);
		}

		/// <summary>Replaces the items with those saved in an XML file.</summary>
		public void Load(string fileName)
		{
			var doc = new XmlDocument();
			doc.Load(fileName);
			_items.Clear(true);
			foreach (XmlElement node in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				var type = typeof(InputComponent).Assembly.GetType(typeof(InputComponent).Namespace + "." + node.Name, true);
				var item = (InputComponent)Activator.CreateInstance(type);
				if (node.HasAttribute("Name"))
					item.Name = node.GetAttribute("Name");
				if (node.HasAttribute("Text"))
					item.Text = node.GetAttribute("Text");
				item.DataField = node.GetAttribute("DataField");
				if (node.HasAttribute("Width"))
					item.Width = int.Parse(node.GetAttribute("Width"), CultureInfo.InvariantCulture);
				item.Break = node.GetAttribute("Break") == "true";
				if (item.DataField.Length > 0)
					item.DataSource = _dataSource;
				_items.Add(item);
			}
		}

		#endregion

		#region IInputComponent

		ElementList IInputComponent.GetElements()
		{
			return _root.Children;
		}

		bool IInputComponent.Initializing
		{
			get { return _initializing; }
		}

		IContainer IInputComponent.Container
		{
			get { return Site?.Container; }
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			_initializing = false;
			ReapplyTheme();
		}

		#endregion

		/// <inheritdoc/>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
			// Items bound before the panel had its binding context are bound again now.
			foreach (InputComponent item in _items)
			{
				if (item.DataSource != null)
					item.DataSource = item.DataSource;
			}
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_items.Clear(true);
			base.Dispose(disposing);
		}
	}
}
