using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Base of the items of a <see cref="C1InputPanel"/>. An item shows one control in the panel's flow;
	/// with a <see cref="DataField"/> it shows that field of the current record of its
	/// <see cref="DataSource"/> and writes its value back there.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public abstract class InputComponent : Component
	{
		private XInputElement _element;
		private string _name;
		private object _dataSource;
		private string _dataField = "";
		private bool _readOnly;
		private C1InputPanel _inputPanel;
		private CurrencyManager _manager;
		private PropertyDescriptor _field;
		private bool _reading;

		/// <summary>Initializes a new instance of the <see cref="InputComponent"/> class.</summary>
		protected InputComponent()
		{
		}

		/// <summary>Creates the control the item shows.</summary>
		internal abstract Control CreateControl();

		internal virtual XInputElement CreateElement()
		{
			return new XInputElement(this, CreateControl());
		}

		internal XInputElement XInputElement
		{
			get
			{
				if (_element == null)
					_element = CreateElement();
				return _element;
			}
		}

		/// <summary>Gets the control the item shows.</summary>
		[Browsable(false)]
		public Control Control
		{
			get { return XInputElement.Control; }
		}

		/// <summary>Gets the default name of the item, from which unique names are made.</summary>
		[Browsable(false)]
		public virtual string ID
		{
			get { return GetType().Name; }
		}

		/// <summary>Gets or sets the name of the item; by default its site name.</summary>
		[DefaultValue(null)]
		public string Name
		{
			get { return _name ?? Site?.Name; }
			set { _name = value; }
		}

		/// <summary>Gets or sets the text of the item.</summary>
		[DefaultValue("")]
		public virtual string Text
		{
			get { return Control?.Text ?? ""; }
			set
			{
				if (Control != null)
				{
					Control.Text = value;
					XInputElement.SetDirty(true);
				}
			}
		}

		/// <summary>Gets or sets the width of the item; 0 or less keeps the control's own width.</summary>
		[DefaultValue(0)]
		public int Width { get; set; }

		/// <summary>Gets or sets a value indicating whether the next item starts a new row.</summary>
		[DefaultValue(false)]
		public virtual bool Break { get; set; }

		/// <summary>Gets or sets a value indicating whether the item's value can't be changed.</summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				UpdateReadOnly();
			}
		}

		/// <summary>Gets the bounds of the item in the panel.</summary>
		[Browsable(false)]
		public Rectangle Bounds
		{
			get { return XInputElement.Bounds; }
		}

		/// <summary>Gets or sets the data source the item is bound to.</summary>
		[DefaultValue(null)]
		[AttributeProvider(typeof(IListSource))]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				Bind();
			}
		}

		/// <summary>Gets or sets the field of the data source the item shows.</summary>
		[DefaultValue("")]
		public string DataField
		{
			get { return _dataField; }
			set
			{
				_dataField = value ?? "";
				Bind();
			}
		}

		/// <summary>Occurs when a changed value has been written to the data source.</summary>
		public event EventHandler ChangeCommitted;

		internal IInputComponent Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				InputPanel = value as C1InputPanel ?? (value as InputComponent)?.InputPanel;
			}
		}
		private IInputComponent _owner;

		internal C1InputPanel InputPanel
		{
			get { return _inputPanel; }
			set
			{
				if (_inputPanel == value)
					return;
				_inputPanel = value;
				GetComponents()?.SetInputPanel(value);
				Bind();
				UpdateReadOnly();
			}
		}

		/// <summary>Gets the items this item owns; null when it owns none.</summary>
		internal virtual InputComponentCollection GetComponents()
		{
			return null;
		}

		/// <summary>Gets the culture the item formats with: the panel's.</summary>
		protected CultureInfo CultureInfo
		{
			get { return _inputPanel?.CultureInfo ?? CultureInfo.CurrentCulture; }
		}

		internal virtual void UpdateCultureInfo()
		{
			ReadValue();
		}

		internal void UpdateReadOnly()
		{
			if (_element != null)
				SetControlReadOnly(_readOnly || (_inputPanel != null && _inputPanel.ReadOnly));
		}

		/// <summary>Makes the control read-only, or unusable when it has no read-only mode.</summary>
		internal virtual void SetControlReadOnly(bool readOnly)
		{
			var textBox = Control as TextBoxBase;
			if (textBox != null)
				textBox.ReadOnly = readOnly;
			else if (Control != null && SupportsValue)
				Control.Enabled = !readOnly;
		}

		#region Binding

		/// <summary>Gets a value indicating whether the item has a value that can be bound.</summary>
		internal virtual bool SupportsValue
		{
			get { return false; }
		}

		/// <summary>Gets or sets the value the control shows.</summary>
		internal virtual object Value
		{
			get { return Text; }
			set { Text = Convert.ToString(value, CultureInfo); }
		}

		/// <summary>Gets the currency manager of the data source, from the panel's binding context.</summary>
		internal CurrencyManager CurrencyManager
		{
			get { return _manager; }
		}

		private void Bind()
		{
			if (_manager != null)
			{
				_manager.CurrentChanged -= Manager_Changed;
				_manager.ItemChanged -= Manager_Changed;
				_manager = null;
				_field = null;
			}
			var context = _inputPanel?.BindingContext;
			if (_dataSource == null || context == null)
				return;
			_manager = context[_dataSource] as CurrencyManager;
			if (_manager == null)
				return;
			if (_dataField.Length > 0)
				_field = _manager.GetItemProperties()[_dataField];
			_manager.CurrentChanged += Manager_Changed;
			_manager.ItemChanged += Manager_Changed;
			OnBound();
			ReadValue();
		}

		/// <summary>Called when the item is bound to a new currency manager.</summary>
		internal virtual void OnBound()
		{
		}

		private void Manager_Changed(object sender, EventArgs e)
		{
			ReadValue();
		}

		/// <summary>Shows the field of the current record.</summary>
		internal void ReadValue()
		{
			if (_field == null || !SupportsValue || _manager.Position < 0 || _manager.Count == 0)
				return;
			_reading = true;
			try
			{
				Value = _field.GetValue(_manager.Current);
			}
			finally
			{
				_reading = false;
			}
		}

		/// <summary>
		/// Writes the control's value to the field of the current record (in an edit of the record), and
		/// raises <see cref="ChangeCommitted"/>. A value the field can't take is shown back as it was.
		/// </summary>
		internal void CommitValue()
		{
			if (_reading || _field == null || _manager.Position < 0 || _manager.Count == 0 || _field.IsReadOnly)
				return;
			object value = Value;
			try
			{
				var type = Nullable.GetUnderlyingType(_field.PropertyType) ?? _field.PropertyType;
				if (value == null || (value is string && ((string)value).Length == 0 && type != typeof(string)))
					value = DBNull.Value;
				else if (!type.IsInstanceOfType(value))
					value = Convert.ChangeType(value, type, CultureInfo);
				if (value is DBNull && !(_manager.Current is System.Data.DataRowView))
					value = null;
				if (Equals(_field.GetValue(_manager.Current), value))
					return;
				// As a binding does, the record is put in edit first: the value is pending until the edit
				// ends, when the record is left or its owner ends it.
				(_manager.Current as IEditableObject)?.BeginEdit();
				_field.SetValue(_manager.Current, value);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
			{
				ReadValue();
				return;
			}
			OnChangeCommitted(EventArgs.Empty);
		}

		/// <summary>Raises <see cref="ChangeCommitted"/>.</summary>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			ChangeCommitted?.Invoke(this, e);
		}

		#endregion

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DataSource = null;
				_element?.Control?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
