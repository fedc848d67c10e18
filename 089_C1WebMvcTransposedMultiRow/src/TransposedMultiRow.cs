using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.Mvc;
using System.Web.UI;
using C1.JsonNet;
using C1.Web.Mvc;
using C1.Web.Mvc.Grid;
using C1.Web.Mvc.Serialization;
using C1.Web.Mvc.Services;
using C1.Web.Mvc.TransposedMultiRow;
using C1.Web.Mvc.WebResources;


namespace C1.Web.Mvc.TransposedMultiRow
{
	/// <summary>
	/// Represents a component that allows you to add a FlexGrid to the page.
	/// </summary>
	/// <typeparam name="T">Type of data in the underlying data source.</typeparam>
    [Scripts(typeof(WebResources.Definitions.TransposedMultiRow))]
	public class TransposedMultiRow<T> : FlexGridBase<T>
	{
		#region: Model

		/// <summary>
		/// Created lazily; LayoutDefinition never returns null and starts empty.
		/// </summary>
		IList<CellGroup> _layoutDefinition = null;

		private IList<CellGroup> _GetLayoutDefinition()
		{
			if (_layoutDefinition != null)
			{
				return _layoutDefinition;
			}
			return _layoutDefinition = new List<CellGroup>();
		}

		/// <summary>
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IList<Column> Columns
		{
			// Overridden only to hide the member from editors; this layout takes its columns from
			// LayoutDefinition, not from this list.
			get { return base.Columns;  }
		}

		/// <summary>
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggingColumnOver { get; set; }

		/// <summary>
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggingRowOver { get; set; }
		#endregion

		/// <summary>
		/// Key under which the CellInfo sort descriptor is registered.
		/// </summary>
		private const string TransposedMultiRowSort = "TransposedMultiRowSort";
		private const string ClientModuleTransposedMultiRow = "grid.transposedmultirow.";
		/// <summary>
		/// The static constructor registers the descriptor once per closed generic type.
		/// Registering it again for another T uses the same key.
		/// </summary>
		static TransposedMultiRow()
		{
			SortHelper.AddSortDescriptor<CellInfo>(TransposedMultiRowSort);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransposedMultiRow{T}" /> class.
		/// </summary>
		/// <param name="helper">The HTML helper instance that this extension method extends.</param>
		/// <param name="selector">CSS selector for the control.</param>
		public TransposedMultiRow(HtmlHelper helper, string selector = null)
			: base(helper, selector)
		{
			// Turns off the inherited options the layout cannot support, so that the values
			// serialized for a new grid agree with the DefaultValue attributes below.
			Initialize();
		}
		
		private void Initialize()
		{
			AutoGenerateColumns = false;
			AllowDragging = AllowDragging.None;
			AllowMerging = AllowMerging.None;
		}
		
		#region Not supported

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
		[Json(2)]
		public override bool AutoGenerateColumns { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(AllowDragging.None)]
		public override AllowDragging AllowDragging { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(AllowMerging.None)]
		public override AllowMerging AllowMerging { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ChildItemsPath { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggedColumn { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggedRow { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggingColumn { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnClientDraggingRow { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ColumnLayout { get; set; }
		
		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool NewRowAtTop { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool AllowPinning { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowSorting { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool AllowAddNew { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool AllowDelete { get; set; }

		/// <summary>
		/// Do not use because it is not supported in this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override AllowSorting SortingType { get; set; }
		#endregion

		/// <summary>
		/// Gets/sets the layout definition for the FlexGrid component.
		/// </summary>
		public IList<CellGroup> LayoutDefinition
		{
			get
			{
				return _GetLayoutDefinition();
			}
		}

		/// <summary>
		/// Licensing for this control is checked against its own detector type, not the base
		/// grid's.
		/// </summary>
		internal override Type LicenseDetectorType 
		{ 
			get 
			{ 
				return typeof (LicenseDetector);
			}
		}
		/// <summary>
		/// Client module prefix; it ends with a dot so that a name can be appended to it.
		/// </summary>
		internal override string ClientSubModule
		{
			get
			{
				return ClientModuleTransposedMultiRow;
			}
		}

		internal override bool SupportsUnobtrusiveValidation
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Flattens the groups in order, group by group and then cell by cell. A cell's position
		/// here is its flat index across all groups.
		/// </summary>
		internal override IEnumerable<ColumnBase> GetFlatColumns()
		{
			return LayoutDefinition.SelectMany(g => g.Cells);
		}

		/// <summary>
		/// The cast yields null if the info is not a CellInfo; no column is found then.
		/// </summary>
		internal override ColumnBase GetColumn(ColumnInfo columnInfo)
		{
			var cellInfo = columnInfo as CellInfo;

			// A group out of range, including the -1 default that CellInfo sets, gives null
			// instead of an exception.
			if (cellInfo == null || cellInfo.Group < 0 || cellInfo.Group >= LayoutDefinition.Count)
			{
				return null;
			}
			var group = LayoutDefinition[cellInfo.Group];

			// The cell index is checked against the chosen group only; it is not a flat index.
			if (cellInfo.Index < 0 || cellInfo.Index >= group.Cells.Count)
			{
				return null;
			}
			return group.Cells[cellInfo.Index];
		}
    }
}
