using System;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Chooses the data connector for a data source: DataTable, DataView, DataSet and a
	/// BindingSource over them are joined into a tree through the key and parent key fields.
	/// </summary>
	internal class TreeDataConnetorProvider : IDisposable
	{
		private readonly BindingInfo _bindingInfo;
		private BindingSource _bindingSource;

		public TreeDataConnetorProvider(BindingInfo bindingInfo)
		{
			_bindingInfo = bindingInfo;
		}

		/// <summary>
		/// Occurs when the connector changes without a call of <see cref="SetDataConnetor"/>: when the
		/// data source of a bound BindingSource is replaced.
		/// </summary>
		public event EventHandler ConnectorChanged;

		/// <summary>
		/// Gets the current connector, or null when the source can't be bound.
		/// </summary>
		public BaseDataConnector DataConnector { get; private set; }

		/// <summary>
		/// Releases the old connector and creates the one for the data source and fields.
		/// </summary>
		public void SetDataConnetor(object dataSource, string keyField, string parentKeyField)
		{
			// A connector that bound nothing (a DataSet without the table) has nothing to release.
			if (DataConnector?.DataSource != null)
			{
				DataConnector.UnbindDataSource();
			}
			DataConnector = null;
			if (_bindingSource != null)
			{
				_bindingSource.DataSourceChanged -= BindingSource_DataSourceChanged;
			}
			_bindingSource = dataSource as BindingSource;
			if (_bindingSource != null)
			{
				_bindingSource.DataSourceChanged += BindingSource_DataSourceChanged;
			}
			object source = _bindingSource != null ? _bindingSource.DataSource : dataSource;
			if (!string.IsNullOrEmpty(keyField) && !string.IsNullOrEmpty(parentKeyField)
				&& (source is DataTable || source is DataView || source is DataSet))
			{
				DataConnector = new DataViewSelfReferencingDataConnector(_bindingInfo.DataMember);
			}
		}

		private void BindingSource_DataSourceChanged(object sender, EventArgs e)
		{
			SetDataConnetor(_bindingSource, _bindingInfo.KeyField, _bindingInfo.ParentKeyField);
			ConnectorChanged?.Invoke(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			SetDataConnetor(null, null, null);
		}
	}
}
