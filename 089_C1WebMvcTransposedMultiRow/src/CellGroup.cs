using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using C1.JsonNet;
using SmartAssembly.Attributes;

namespace C1.Web.Mvc.TransposedMultiRow
{
	/// <summary>
	/// Represents a group of cells inside a <see cref="TransposedMultiRow{T}"/>.
	/// </summary>
	public class CellGroup
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CellGroup" /> class.
		/// </summary>
		public CellGroup() : this(null)
		{
		}

		/// <summary>
		/// Kept so that cells created through the fluent builders get the same helper as their
		/// group.
		/// </summary>
		readonly HtmlHelper _helper;

		/// <summary>
		/// Excluded from renaming, so the member keeps this name in the shipped assembly.
		/// </summary>
		[DoNotObfuscate]
		internal HtmlHelper Helper
		{
			get { return _helper; }
		}

		internal CellGroup(HtmlHelper helper)
		{
			// Initialize runs before the helper is stored; it sets only layout defaults and does
			// not read the helper.
			Initialize();
			_helper = helper;
		}

		#region: Model

		IList<Cell> _cells;

		/// <summary>
		/// The list is created on first read, so Cells never returns null and an unused group
		/// allocates nothing.
		/// </summary>
		private IList<Cell> _GetCells()
		{
			if (_cells != null)
			{
				return _cells;
			}
			return _cells = new List<Cell>();
		}

		/// <summary>
		///  The header text for the highest cell in the resulting column.
		/// </summary>
		public string Header { get; set; }

		/// <summary>
		/// The number of columns that this element will span.
		/// </summary>
		[DefaultValue(1)]
		public int Colspan { get; set; }

		/// <summary>
		/// Gets the cells that belong to this header row.
		/// </summary>
		public IList<Cell> Cells
		{
			get
			{
				return _GetCells();
			}
		}

        /// <summary>
        /// Whether this row is a row is used to populate the row headers or not.
        /// This property can only be true for the first row the layout and only one row can have 
        /// this property set to true at a time.
        /// </summary>
        [DefaultValue(false)]
        public bool IsRowHeader { get; set; }
		#endregion

		private void Initialize()
		{
			// Matches the DefaultValue(1) on Colspan, so a new group spans one column unless it is
			// told otherwise.
			this.Colspan = 1;
			this.IsRowHeader = false;
		}
	}
}
