using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.Win.TreeView.Design
{
	/// <summary>
	/// Picks the field a column shows from the fields of the tree's data source.
	/// </summary>
	internal class DisplayFieldNameEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			C1TreeColumn column = context?.Instance as C1TreeColumn;
			IWindowsFormsEditorService service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			DataTable table = GetTable(column?.Parent?.TreeModel?.BindingInfo);
			// Without the editor service or a table to list, the value stays as it was.
			if (service == null || table == null)
				return value;
			ListBox list = new ListBox() { BorderStyle = BorderStyle.None };
			foreach (DataColumn dataColumn in table.Columns)
				list.Items.Add(dataColumn.ColumnName);
			list.SelectedItem = value;
			// A click on an item closes the drop-down at once, keeping that item selected.
			list.Click += (s, e) => service.CloseDropDown();
			service.DropDownControl(list);
			// Nothing selected when the drop-down closes keeps the old value.
			return list.SelectedItem ?? value;
		}

		private static DataTable GetTable(BindingInfo info)
		{
			object source = info?.DataSource;
			// A BindingSource is unwrapped one level only.
			if (source is BindingSource)
				source = ((BindingSource)source).DataSource;
			if (source is DataSet && ((DataSet)source).Tables.Count > 0)
			{
				DataSet set = (DataSet)source;
				// For a DataSet, the table named by the level-0 data member is used, else the
				// first table.
				string member = TreeModel.GetValueByLevelOrPrev(info.DataMember, 0);
				return set.Tables.Contains(member) ? set.Tables[member] : set.Tables[0];
			}
			if (source is DataView)
				return ((DataView)source).Table;
			return source as DataTable;
		}
	}
}
