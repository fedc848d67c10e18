using System;
using System.ComponentModel;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Holds the data binding settings of a <see cref="C1TreeView"/>: the data source and the
	/// fields that join its rows into a tree. Field lists hold one field per level, separated by '\'.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BindingInfo : INotifyPropertyChanged
	{
		private object _dataSource;
		private string _dataMember = string.Empty;
		private string _keyField = string.Empty;
		private string _parentKeyField = string.Empty;
		private string _checkedFieldName = string.Empty;
		private string _disabledFieldName = string.Empty;
		private bool _autoGenerateColumns = true;
		private BindingMode _bindingMode = BindingMode.TwoWay;

		/// <summary>
		/// Occurs when a binding setting changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the data source: a DataTable, DataView, DataSet or a BindingSource over one of them.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.DataSource", "Gets or sets the data source."), DefaultValue(null)]
		public object DataSource
		{
			get { return _dataSource; }
			set { SetField(ref _dataSource, value, nameof(DataSource)); }
		}

		/// <summary>
		/// Gets or sets the table of a DataSet for each level.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.DataMember", "Gets or sets the table of a DataSet for each level."), DefaultValue("")]
		public string DataMember
		{
			get { return _dataMember; }
			set { SetField(ref _dataMember, value, nameof(DataMember)); }
		}

		/// <summary>
		/// Gets or sets the field that identifies a row.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.KeyField", "Gets or sets the field that identifies a row."), DefaultValue("")]
		public string KeyField
		{
			get { return _keyField; }
			set { SetField(ref _keyField, value, nameof(KeyField)); }
		}

		/// <summary>
		/// Gets or sets the field that holds the key of a row's parent row.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.ParentKeyField", "Gets or sets the field that holds the key of the parent row."), DefaultValue("")]
		public string ParentKeyField
		{
			get { return _parentKeyField; }
			set { SetField(ref _parentKeyField, value, nameof(ParentKeyField)); }
		}

		/// <summary>
		/// Gets or sets the field that holds the check state of a node.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.CheckedFieldName", "Gets or sets the field that holds the check state of a node."), DefaultValue("")]
		public string CheckedFieldName
		{
			get { return _checkedFieldName; }
			set { SetField(ref _checkedFieldName, value, nameof(CheckedFieldName)); }
		}

		/// <summary>
		/// Gets or sets the field that tells whether a node is disabled.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.DisabledFieldName", "Gets or sets the field that tells whether a node is disabled."), DefaultValue("")]
		public string DisabledFieldName
		{
			get { return _disabledFieldName; }
			set { SetField(ref _disabledFieldName, value, nameof(DisabledFieldName)); }
		}

		/// <summary>
		/// Gets or sets whether binding creates a column for each field.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.AutoGenerateColumns", "Gets or sets whether binding creates a column for each field."), DefaultValue(true)]
		public bool AutoGenerateColumns
		{
			get { return _autoGenerateColumns; }
			set { SetField(ref _autoGenerateColumns, value, nameof(AutoGenerateColumns)); }
		}

		/// <summary>
		/// Gets or sets whether node changes are written back to the data source.
		/// </summary>
		[C1Category("Data"), C1Description("BindingInfo.BindingMode", "Gets or sets whether node changes are written back to the data source."), DefaultValue(BindingMode.TwoWay)]
		public BindingMode BindingMode
		{
			get { return _bindingMode; }
			set { SetField(ref _bindingMode, value, nameof(BindingMode)); }
		}

		private void SetField<T>(ref T field, T value, string name)
		{
			if (!Equals(field, value))
			{
				field = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return "Binding of C1TreeView";
		}
	}
}
