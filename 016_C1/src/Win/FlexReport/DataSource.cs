using System.Collections;
using System.ComponentModel;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// The records a report or a layer is bound to: a list, or a source of one (a data table).
	/// </summary>
	public class DataSource
	{
		private IList _records;

		public string Name { get; set; }

		/// <summary>Gets or sets the list, or the source of a list, that holds the records.</summary>
		public object Recordset { get; set; }

		/// <summary>Gets whether the records are open.</summary>
		public bool IsOpen
		{
			get { return _records != null; }
		}

		/// <summary>Opens the records and creates a cursor over them.</summary>
		internal DataHandler CreateDataHandler()
		{
			var source = Recordset as IListSource;
			_records = Recordset as IList ?? (source != null ? source.GetList() : new object[0]);
			return new ListDataHandler(_records);
		}

		/// <summary>Closes the records.</summary>
		public void Close()
		{
			_records = null;
		}
	}
}
