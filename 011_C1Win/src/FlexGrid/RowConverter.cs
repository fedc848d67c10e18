using System;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Describes the grid's rows as items whose properties are the named columns, so that code reading
	/// items through type descriptors (expressions over unbound rows) reads the grid's cells.
	/// </summary>
	internal class RowConverter
	{
		private readonly C1FlexGridBase _grid;
		private PropertyDescriptorCollection _properties = PropertyDescriptorCollection.Empty;

		internal RowConverter(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>
		/// The properties of a row: one per named column.
		/// </summary>
		internal PropertyDescriptorCollection Properties
		{
			get { return _properties; }
		}

		/// <summary>
		/// Rebuilds the properties from the columns.
		/// </summary>
		internal void UpdateColumns(ColumnCollection cols)
		{
			var list = new System.Collections.Generic.List<PropertyDescriptor>();
			foreach (Column col in cols)
				if (!string.IsNullOrEmpty(col.Name) && list.TrueForAll(p => p.Name != col.Name))
					list.Add(new ColumnPropertyDescriptor(col));
			_properties = new PropertyDescriptorCollection(list.ToArray());
		}

		/// <summary>
		/// A column as a property of a row.
		/// </summary>
		private class ColumnPropertyDescriptor : PropertyDescriptor
		{
			private readonly Column _col;

			internal ColumnPropertyDescriptor(Column col) : base(col.Name, null)
			{
				_col = col;
			}

			public override Type ComponentType { get { return typeof(Row); } }
			public override bool IsReadOnly { get { return false; } }
			public override Type PropertyType { get { return _col.DataType ?? typeof(object); } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			public override object GetValue(object component)
			{
				return _col.Grid.GetData(((Row)component).Index, _col.Index);
			}

			public override void SetValue(object component, object value)
			{
				_col.Grid.SetData(((Row)component).Index, _col.Index, value);
			}
		}
	}
}
