using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using C1.Win;
using C1.Util;
using C1.Util.Data;
using C1.Util.DataSource;
using C1.Util.DragDrop;
using C1.Util.Win;
using C1.Util.Localization;
using C1.Win.FlexGrid.Css;
using C1.Win.FlexGrid.CustomFLD;
using C1.Win.FlexGrid.Designer;
using C1.Win.FlexGrid.Expressions;
using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.BaseControls;
using C1.Win.FlexGrid.Util.Implementation;
using C1.Win.FlexGrid.Util.Styles;
using C1.Win.CoditionalFormatting;
using C1.Util.Licensing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The <see cref="C1FlexGridBase"/> is an abstract base class inherited by the
	/// <see cref="C1FlexGrid"/> control and its subclasses.
	/// </summary>
	public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, ICustomLocalizer, IFormattableView, ISupportInitialize
	{		
		/// <summary>
		/// Raises the <see cref="CellButtonClick"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnCellButtonClick(RowColEventArgs e)
		{
			if (CellButtonClick != null)
			{
				CellButtonClick(this, e);
			}
		}

		/// <summary>
		/// Fires after a cell editor has been initialized by the grid, to allow additional custom initialization.
		/// </summary>
		[C1Description("SetupEditor", "Fires after a cell editor has been initialized by the grid, to allow additional custom initialization.")]
		public event RowColEventHandler SetupEditor;

		/// <summary>
		/// Raises the <see cref="SetupEditor"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnSetupEditor(RowColEventArgs e)
		{
			if (SetupEditor != null)
			{
				SetupEditor(this, e);
			}
		}

		/// <summary>
		/// Fires before the grid exits cell edit mode, while the editor is still active.
		/// </summary>
		[C1Description("ValidateEdit", "Fires before the control exits cell edit mode, while the editor is still active.")]
		public event ValidateEditEventHandler ValidateEdit;

		/// <summary>
		/// Raises the <see cref="ValidateEdit"/> event.
		/// </summary>
		/// <param name="e">A ValidateEditEventArgs object that contains the event data.</param>
		/// <remarks>
		/// This override calls OnLeaveEdit to hide the editor.
		/// </remarks>
		protected internal virtual void OnValidateEdit(ValidateEditEventArgs e)
		{
			// _shouldValidateEdit is set by OnValidateEdit(int, int, bool). When it is false,
			// handlers are skipped but the editor is still closed unless Cancel is already set.
			if (_shouldValidateEdit && ValidateEdit != null)
			{
				ValidateEdit(this, e);
			}
			// OnLeaveEdit runs only for an edit that is not cancelled. A cancel from a rule or a
			// handler keeps the editor open.
			if (!e.Cancel)
			{
				OnLeaveEdit(new RowColEventArgs(e.Row, e.Col));
			}
		}

		/// <summary>
		/// Event raised when when a checkbox in a cell is checked or unchecked by the user.
		/// </summary>
		[C1Description("CellChecked", "Fires after a checkbox in a cell is checked or unchecked by the user.")]
		public event RowColEventHandler CellChecked;

		/// <summary>
		/// Raises the <see cref="CellChecked"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnCellChecked(RowColEventArgs e)
		{
			if (CellChecked != null)
			{
				CellChecked(this, e);
			}
		}

		/// <summary>
		/// Fires in edit mode, after the contents of the editor change.
		/// </summary>
		[C1Description("ChangeEdit", "Fires in edit mode, after the contents of the editor change.")]
		public event EventHandler ChangeEdit;

		/// <summary>
		/// Raises the <see cref="ChangeEdit"/> event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected internal virtual void OnChangeEdit(EventArgs e)
		{
			if (ChangeEdit != null)
			{
				ChangeEdit(this, e);
			}
		}

		/// <summary>
		/// Fires in edit mode, when the dropdown portion of an editor opens.
		/// </summary>
		[C1Description("ComboDropDown", "Fires in edit mode, when the dropdown portion of an editor opens.")]
		public event RowColEventHandler ComboDropDown;

		/// <summary>
		/// Raises the <see cref="ComboDropDown"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnComboDropDown(RowColEventArgs e)
		{
			if (ComboDropDown != null)
			{
				ComboDropDown(this, e);
			}
		}

		/// <summary>
		/// Fires in edit mode, when the dropdown portion of an editor closes.
		/// </summary>
		[C1Description("ComboCloseUp", "Fires in edit mode, when the dropdown portion of an editor closes.")]
		public event RowColEventHandler ComboCloseUp;

		/// <summary>
		/// Raises the <see cref="ComboCloseUp"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnComboCloseUp(RowColEventArgs e)
		{
			if (ComboCloseUp != null)
			{
				ComboCloseUp(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="GridError"/> event.
		/// </summary>
		/// <param name="e">A <see cref="GridErrorEventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// This method use to Rise GridError event.
		/// </remarks>
		public void RaiseGridError(GridErrorEventArgs e)
		{
			// Calls GridError handlers directly, without the _inError guard used by the internal
			// OnGridError.
			if (GridError != null)
			{
				GridError(this, e);
			}
		}

		/// <summary>
		/// Fires in edit mode, when the user presses a key.
		/// </summary>
		[C1Description("KeyDownEdit", "Fires in edit mode, when the user presses a key.")]
		public event KeyEditEventHandler KeyDownEdit;

		/// <summary>
		/// Raises the <see cref="KeyDownEdit"/> event.
		/// </summary>
		/// <param name="e">A KeyEditEventArgs object that contains the event data.</param>
		protected internal virtual void OnKeyDownEdit(KeyEditEventArgs e)
		{
			if (KeyDownEdit != null)
			{
				KeyDownEdit(this, e);
			}
		}

		/// <summary>
		/// Fires in edit mode, when the user releases a key.
		/// </summary>
		[C1Description("KeyUpEdit", "Fires in edit mode, when the user releases a key.")]
		public event KeyEditEventHandler KeyUpEdit;

		/// <summary>
		/// Raises the <see cref="KeyUpEdit"/> event.
		/// </summary>
		/// <param name="e">A KeyEditEventArgs object that contains the event data.</param>
		protected internal virtual void OnKeyUpEdit(KeyEditEventArgs e)
		{
			if (KeyUpEdit != null)
			{
				KeyUpEdit(this, e);
			}

			// Reset editor validation failed flag.
			if (_editHandler != null)
			{
				// The failure flag is cleared after the KeyUpEdit handlers run, so each key
				// release starts a fresh validation.
				_editHandler._validateFailed = false;
			}
		}

		/// <summary>
		/// Fires in edit mode, when the user presses a character key.
		/// </summary>
		[C1Description("KeyPressEdit", "Fires in edit mode, when the user presses a character key.")]
		public event KeyPressEditEventHandler KeyPressEdit;

		/// <summary>
		/// Raises the <see cref="KeyPressEdit"/> event.
		/// </summary>
		/// <param name="e">A KeyPressEditEventArgs object that contains the event data.</param>
		protected internal virtual void OnKeyPressEdit(KeyPressEditEventArgs e)
		{
			if (KeyPressEdit != null)
			{
				KeyPressEdit(this, e);
			}
		}

		/// <summary>
		/// Fires after the contents of a cell have changed.
		/// </summary>
		[C1Description("CellChanged", "Fires after the contents of a cell have changed.")]
		public event RowColEventHandler CellChanged;

		/// <summary>
		/// Raises the <see cref="CellChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnCellChanged(RowColEventArgs e)
		{
			// A change to a non-expression column re-evaluates that row's expressions before the
			// CellChanged handlers run. A change to an expression column does not trigger this.
			if (!Cols[e.Col].IsExpressionColumn)
			{
				_gridModel.ExpressionHelper.Evaluate(e.Row);
			}

			CellChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Fires after any data source change notifications.
		/// </summary>
		[C1Description("AfterDataRefresh", "Fires after any data source change notifications.")]
		public event ListChangedEventHandler AfterDataRefresh;

		/// <summary>
		/// Raises the <see cref="AfterDataRefresh"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ListChangedEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnDataRefresh(ListChangedEventArgs e)
		{
			// Groups, data change handling and calculated data are all updated before
			// AfterDataRefresh handlers run.
			UpdateGroupsOnDataRefresh(e);
			OnDataChanged(e);
			_gridModel.ExpressionHelper.UpdateCalcData(e);

			if (AfterDataRefresh != null)
			{
				AfterDataRefresh(this, e);
			}
		}

		/// <summary>
		/// Fires after the data source reports an error condition.
		/// </summary>
		[C1Description("GridError", "Fires after the data source reports an error condition.")]
		public event GridErrorEventHandler GridError;

		/// <summary>
		/// Raises the <see cref="GridError"/> event.
		/// </summary>
		/// <param name="e">A GridErrorEventArgs object that contains the event data.</param>
		protected internal virtual void OnGridError(GridErrorEventArgs e)
		{
			if (GridError != null)
			{
				GridError(this, e);
			}
		}

		/// <summary>
		/// Fires when the grid needs to retrieve data for an unbound cell.
		/// </summary>
		[C1Description("GetUnboundValue", "Fires when the grid needs to retrieve data for an unbound cell.")]
		public event UnboundValueEventHandler GetUnboundValue;

		/// <summary>
		/// Raises the <see cref="GetUnboundValue"/> event.
		/// </summary>
		/// <param name="e">A UnboundValueEventArgs object that contains the event data.</param>
		protected internal virtual void OnGetUnboundValue(UnboundValueEventArgs e)
		{
			// An expression column gets its calculated value first. GetUnboundValue handlers run
			// afterwards and may replace it.
			if (_gridModel.ExpressionHelper.IsExpressionSupported)
			{
				Column col = Cols[e.Col];
				if (col.IsExpressionColumn)
				{
					e.Value = _gridModel.ExpressionHelper.GetCalcData(e.Row, col.Name);
				}
			}

			GetUnboundValue?.Invoke(this, e);
		}

		/// <summary>
		/// Fires when the grid needs to store data in an unbound cell.
		/// </summary>
		[C1Description("SetUnboundValue", "Fires when the grid needs to store data in an unbound cell.")]
		public event UnboundValueEventHandler SetUnboundValue;

		/// <summary>
		/// Raises the <see cref="SetUnboundValue"/> event.
		/// </summary>
		/// <param name="e">A UnboundValueEventArgs object that contains the event data.</param>
		protected internal virtual void OnSetUnboundValue(UnboundValueEventArgs e)
		{
			if (SetUnboundValue != null)
			{
				SetUnboundValue(this, e);
			}
		}

		/// <summary>
		/// Fires after a data-binding operation has finished.
		/// </summary>
		[C1Description("DataBindingComplete", "Fires after a data-binding operation has finished.")]
		public event EventHandler DataBindingComplete;

		/// <summary>
		/// Raises the <see cref="DataBindingComplete"/> event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected virtual void OnDataBindingComplete(EventArgs e)
		{
			// Reset this flag to avoid strange side effects after the
			// AddNew member has been called with a parameter that has
			// been invalidated by unrelated actions.
			AddNewHandler.Reset();
			if (DataBindingComplete != null)
			{
				DataBindingComplete(this, e);
			}
		}

		/// <summary>
		/// Fires when the value of the DataSource property changes.
		/// </summary>
		[C1Description("DataSourceChanged", "Fires when the value of the DataSource property changes.")]
		public event EventHandler DataSourceChanged;

		/// <summary>
		/// Raises the <see cref="DataSourceChanged"/> event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected virtual void OnDataSourceChanged(EventArgs e)
		{
			// The expression helper is updated for the new source before DataSourceChanged
			// handlers run.
			_gridModel.ExpressionHelper.UpdateSource();
			// Call handlers after all C1FlexGrid actions.
			DataSourceChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Fires when the value of the DataMember property changes.
		/// </summary>
		[C1Description("DataMemberChanged", "Fires when the value of the DataMember property changes.")]
		public event EventHandler DataMemberChanged;

		/// <summary>
		/// Raises the <see cref="DataMemberChanged"/> event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected virtual void OnDataMemberChanged(EventArgs e)
		{
			// The expression helper is updated for the new member before DataMemberChanged
			// handlers run.
			_gridModel.ExpressionHelper.UpdateDataMember();
			// Call handlers after all C1FlexGrid actions.
			DataMemberChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Fires before a node row is collapsed or expanded.
		/// </summary>
		[C1Description("BeforeCollapse", "Fires before a node row is collapsed or expanded.")]
		public event RowColEventHandler BeforeCollapse;

		/// <summary>
		/// Raises the <see cref="BeforeCollapse"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnBeforeCollapse(RowColEventArgs e)
		{
			if (BeforeCollapse != null)
			{
				BeforeCollapse(this, e);
			}
		}

		/// <summary>
		/// Fires after a node row is collapsed or expanded.
		/// </summary>
		[C1Description("AfterCollapse", "Fires after a node row is collapsed or expanded.")]
		public event RowColEventHandler AfterCollapse;

		/// <summary>
		/// Raises the <see cref="AfterCollapse"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnAfterCollapse(RowColEventArgs e)
		{
			if (AfterCollapse != null)
			{
				AfterCollapse(this, e);
			}
		}

		/// <summary>
		/// Fires before the grid draws a cell, when the <see cref="DrawMode"/> property
		/// is set to <see cref="DrawModeEnum.OwnerDraw"/>.
		/// </summary>
		[C1Description("OwnerDrawCell", "Fires before the grid draws a cell, when the DrawMode property is set to OwnerDraw.")]
		public event OwnerDrawCellEventHandler OwnerDrawCell;

		/// <summary>
		/// Raises the <see cref="OwnerDrawCell"/> event.
		/// </summary>
		/// <param name="e">A <see cref="OwnerDrawCellEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnOwnerDrawCell(OwnerDrawCellEventArgs e)
		{
			if (OwnerDrawCell != null)
			{
				OwnerDrawCell(this, e);
			}
		}

		/// <summary>
		/// Method to fire the OwnerDrawCell event.
		/// </summary>
		/// <param name="e">A OwnerDrawCellEventArgs object that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RiseOwnerDrawCell(OwnerDrawCellEventArgs e)
		{
			// This public entry point raises OwnerDrawCell through the virtual OnOwnerDrawCell, so
			// overrides still run.
			OnOwnerDrawCell(e);
		}

		/// <summary>
		/// Fires before the grid draws a tree outline button, when the <see cref="DrawMode"/> property
		/// is set to <see cref="DrawModeEnum.OwnerDraw"/>.
		/// </summary>
		[C1Description("OwnerDrawOutlineButton", "Fires before the grid draws a tree outline button, when the DrawMode property is set to OwnerDraw.")]
		public event EventHandler<OwnerDrawOutlineButtonEventArgs> OwnerDrawOutlineButton;

		/// <summary>
		/// Raises the <see cref="OwnerDrawOutlineButton"/> event.
		/// </summary>
		/// <param name="e">A <see cref="OwnerDrawOutlineButtonEventArgs"/> object that contains the event data.</param>
		protected virtual void OnOwnerDrawOutlineButton(OwnerDrawOutlineButtonEventArgs e)
		{
			OwnerDrawOutlineButton?.Invoke(this, e);
		}


#region printing

		/// <summary>
		/// Fires while the control is being printed to provide control over page breaks.
		/// </summary>
		[C1Description("BeforePageBreak", "Fires while the control is being printed to provide control over page breaks.")]
		public event RowColEventHandler BeforePageBreak;

		/// <summary>
		/// Raises the <see cref="BeforePageBreak"/> event.
		/// </summary>
		/// <param name="e">A RowColEventArgs object that contains the event data.</param>
		protected internal virtual void OnBeforePageBreak(RowColEventArgs e)
		{
			if (BeforePageBreak != null)
			{
				BeforePageBreak(this, e);
			}
		}

		/// <summary>
		/// Fires before the grid starts printing.
		/// </summary>
		[C1Description("BeginPrint", "Fires before the grid starts printing.")]
		public event System.Drawing.Printing.PrintEventHandler BeginPrint;

		/// <summary>
		/// Raises the <see cref="BeginPrint"/> event.
		/// </summary>
		/// <param name="e">A PrintEventArgs object that contains the event data.</param>
		protected internal virtual void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
		{
			if (BeginPrint != null)
			{
				BeginPrint(this, e);
			}
		}

		/// <summary>
		/// Fires after the grid finishes printing.
		/// </summary>
		[C1Description("EndPrint", "Fires after the grid finishes printing.")]
		public event System.Drawing.Printing.PrintEventHandler EndPrint;

		/// <summary>
		/// Raises the <see cref="EndPrint"/> event.
		/// </summary>
		/// <param name="e">A PrintEventArgs object that contains the event data.</param>
		protected internal virtual void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
		{
			if (EndPrint != null)
			{
				EndPrint(this, e);
			}
		}

		/// <summary>
		/// Fires after the grid finishes printing a page.
		/// </summary>
		[C1Description("PrintPage", "Fires after the grid finishes printing a page.")]
		public event System.Drawing.Printing.PrintPageEventHandler PrintPage;

		/// <summary>
		/// Raises the <see cref="PrintPage"/> event.
		/// </summary>
		/// <param name="e">A PrintPageEventArgs object that contains the event data.</param>
		protected internal virtual void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e)
		{
			if (PrintPage != null)
			{
				PrintPage(this, e);
			}
		}

#endregion

#region drag/drop events

		/// <summary>
		/// Fires before the grid starts an automatic OLE drag operation.
		/// </summary>
		[C1Description("StartDrag", "Fires before the grid starts an automatic OLE drag operation.")]
		public event DragEventHandler StartDrag;

		/// <summary>
		/// Raises the <see cref="StartDrag"/> event.
		/// </summary>
		/// <param name="e">A DragEventArgs object that contains the event data.</param>
		protected internal virtual void OnStartDrag(DragEventArgs e)
		{
			if (StartDrag != null)
			{
				StartDrag(this, e);
			}
		}

		#endregion

#region AddNew/RemoveRow events

		/// <summary>
		/// Fires before a new row is added by the user.
		/// </summary>
		[C1Description("BeforeAddRow", "Fires before a new row is added by the user.")]
		public event RowColEventHandler BeforeAddRow;

		/// <summary>
		/// Raises the <see cref="BeforeAddRow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnBeforeAddRow(RowColEventArgs e)
		{
			if (BeforeAddRow != null)
			{
				BeforeAddRow(this, e);
			}
		}

		/// <summary>
		/// Fires after a new row was added by the user.
		/// </summary>
		[C1Description("AfterAddRow", "Fires after a new row is added by the user.")]
		public event RowColEventHandler AfterAddRow;

		/// <summary>
		/// Raises the <see cref="AfterAddRow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnAfterAddRow(RowColEventArgs e)
		{
			if (AfterAddRow != null)
			{
				AfterAddRow(this, e);
			}
		}

		/// <summary>
		/// Fires when the cursor leaves the new row without making any changes to it.
		/// </summary>
		[C1Description("CancelAddRow", "Fires when the cursor leaves the new row without making any changes to it.")]
		public event RowColEventHandler CancelAddRow;

		/// <summary>
		/// Raises the <see cref="CancelAddRow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnCancelAddRow(RowColEventArgs e)
		{
			if (CancelAddRow != null)
			{
				CancelAddRow(this, e);
			}
		}

		/// <summary>
		/// Fires before a row is deleted by the user.
		/// </summary>
		[C1Description("BeforeDeleteRow", "Fires before a row is deleted by the user.")]
		public event RowColEventHandler BeforeDeleteRow;

		/// <summary>
		/// Raises the <see cref="BeforeDeleteRow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnBeforeDeleteRow(RowColEventArgs e)
		{
			if (BeforeDeleteRow != null)
			{
				BeforeDeleteRow(this, e);
			}
		}

		/// <summary>
		/// Fires after one or more rows are deleted by the user.
		/// </summary>
		[C1Description("AfterDeleteRow", "Fires after one or more rows are deleted by the user.")]
		public event RowColEventHandler AfterDeleteRow;

		/// <summary>
		/// Raises the <see cref="AfterDeleteRow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RowColEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnAfterDeleteRow(RowColEventArgs e)
		{
			if (AfterDeleteRow != null)
			{
				AfterDeleteRow(this, e);
			}
		}
#endregion

#region error stuff

		/// <summary>
		/// Fires when <see cref="ShowErrors"/> is true and the control needs 
		/// error information for a cell.
		/// </summary>
		/// <remarks>
		/// This event is fired before the <see cref="GetEditorErrorInfo"/> event.
		/// </remarks>
		[C1Description("GetCellErrorInfo", "Fires when ShowErrors is true and the control needs error information for a cell.")]
		public event GetErrorInfoEventHandler GetCellErrorInfo;

		/// <summary>
		/// Raises the <see cref="GetCellErrorInfo"/> event.
		/// </summary>
		/// <param name="e">A GetErrorInfoEventArgs object that contains the event data.</param>
		protected internal virtual void OnGetCellErrorInfo(GetErrorInfoEventArgs e)
		{
			if (GetCellErrorInfo != null)
			{
				GetCellErrorInfo(this, e);
			}
		}

		/// <summary>
		/// Fires when <see cref="ShowErrors"/> is true and the control needs
		/// error information for a row.
		/// </summary>
		[C1Description("GetRowErrorInfo", "Fires when ShowErrors is true and the control needs error information for a row.")]
		public event GetErrorInfoEventHandler GetRowErrorInfo;

		/// <summary>
		/// Raises the <see cref="GetRowErrorInfo"/> event.
		/// </summary>
		/// <param name="e">A GetErrorInfoEventArgs object that contains the event data.</param>
		protected internal virtual void OnGetRowErrorInfo(GetErrorInfoEventArgs e)
		{
			if (GetRowErrorInfo != null)
			{
				GetRowErrorInfo(this, e);
			}
		}

		/// <summary>
		/// Fires when <see cref="ShowErrors"/> is set to true and the editor validation failed.
		/// </summary>
		[C1Description("GetEditorErrorInfo", "Fires when ShowErrors is set to true and the editor validation failed.")]
		public event EventHandler<GetErrorInfoEventArgs> GetEditorErrorInfo;

		/// <summary>
		/// Raises the <see cref="GetEditorErrorInfo"/> event.
		/// </summary>
		/// <param name="e">A <see cref="GetErrorInfoEventArgs"/> object that contains the event data.</param>
		protected internal virtual void OnGetEditorErrorInfo(GetErrorInfoEventArgs e)
		{
			if (GetEditorErrorInfo != null)
			{
				GetEditorErrorInfo(this, e);
			}
		}

		#endregion

#region Subtotal

		/// <summary>
		/// Fires before a subtotal row is added to the grid.
		/// </summary>
		[C1Description("BeforeSubtotal", "Fires before a subtotal row is added to the grid.")]
		public event SubtotalEventHandler BeforeSubtotal;

		/// <summary>
		/// Raises the <see cref="BeforeSubtotal"/> event.
		/// </summary>
		/// <param name="e">A SubtotalEventArgs object that contains the event data.</param>
		protected internal void OnBeforeSubtotal(SubtotalEventArgs e)
		{
			if (BeforeSubtotal != null)
			{
				BeforeSubtotal(this, e);
			}
		}

		/// <summary>
		/// Fires after a subtotal row has been added to the grid.
		/// </summary>
		[C1Description("AfterSubtotal", "Fires after a subtotal row has been added to the grid.")]
		public event SubtotalEventHandler AfterSubtotal;

		/// <summary>
		/// Raises the <see cref="AfterSubtotal"/> event.
		/// </summary>
		/// <param name="e">A SubtotalEventArgs object that contains the event data.</param>
		protected internal void OnAfterSubtotal(SubtotalEventArgs e)
		{
			if (AfterSubtotal != null)
			{
				AfterSubtotal(this, e);
			}
		}
		#endregion Subtotal

		/// <summary>
		/// Fires before creating value editor of condition filter.
		/// </summary>
		[C1Description("CustomizeFilterEditor", "Fires before creating value editor of condition filter.")]
		public event CustomizeFilterEditorEventHandler CustomizeFilterEditor;

		/// <summary>
		/// Raises the <see cref="CustomizeFilterEditor"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CustomizeFilterEditorEventArgs"/> object that contains the event data.</param>
		protected virtual void OnCustomizeFilterEditor(CustomizeFilterEditorEventArgs e)
		{
			CustomizeFilterEditor?.Invoke(this, e);
		}

		internal void RaiseCustomizeFilterEditor(CustomizeFilterEditorEventArgs e)
		{
			OnCustomizeFilterEditor(e);
		}

		/// <summary>
		/// Fires before the column filters are applied to the grid.
		/// </summary>
		[C1Description("BeforeFilter", "Fires before the column filters are applied to the grid.")]
		public event System.ComponentModel.CancelEventHandler BeforeFilter;

		/// <summary>
		/// Raises the <see cref="BeforeFilter"/> event.
		/// </summary>
		/// <param name="e">A CancelEventArgs object that contains the event data.</param>
		protected virtual void OnBeforeFilter(System.ComponentModel.CancelEventArgs e)
		{
			BeforeFilter?.Invoke(this, e);
		}

		/// <summary>
		/// Fires after the column filters have been applied to the grid.
		/// </summary>
		[C1Description("AfterFilter", "Fires after the column filters have been applied to the grid.")]
		public event EventHandler AfterFilter;

		/// <summary>
		/// Raises the <see cref="AfterFilter"/> event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected virtual void OnAfterFilter(EventArgs e)
		{
            // Cached calculated data is cleared before AfterFilter handlers run.
            _gridModel.ExpressionHelper.ClearCalcData();
			AfterFilter?.Invoke(this, e);
		}

		/// <summary>
		/// Fires before the search operation.
		/// </summary>
		[C1Description("SearchApplying", "Fires before the search operation.")]
		public event EventHandler<SearchApplyingEventArgs> SearchApplying;

		/// <summary>
		/// Raises the <see cref="SearchApplying"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SearchApplyingEventArgs"/> object that contains the event data.</param>
		protected virtual void OnSearchApplying(SearchApplyingEventArgs e)
		{
			SearchApplying?.Invoke(this, e);
		}

		/// <summary>
		/// Fires after the search operation.
		/// </summary>
		[C1Description("SearchApplied", "Fires after the search operation.")]
		public event EventHandler<SearchAppliedEventArgs> SearchApplied;

		/// <summary>
		/// Raises the <see cref="SearchApplied"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SearchAppliedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnSearchApplied(SearchAppliedEventArgs e)
		{
			SearchApplied?.Invoke(this, e);
		}

		/// <summary>
		/// Fires before the column context menu opens.
		/// </summary>
		[C1Description("ColumnContextMenuOpening", "Fires before the column context menu opens.")]
		public event EventHandler<ColumnContextMenuOpeningEventArgs> ColumnContextMenuOpening;

		/// <summary>
		/// Raises the <see cref="ColumnContextMenuOpening"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ColumnContextMenuOpeningEventArgs"/> object that contains the event data.</param>
		protected virtual void OnColumnContextMenuOpening(ColumnContextMenuOpeningEventArgs e)
		{
			ColumnContextMenuOpening?.Invoke(this, e);
		}

		/// <summary>
		/// Fires after the column context menu opens.
		/// </summary>
		[C1Description("ColumnContextMenuOpened", "Fires after the column context menu opens.")]
		public event EventHandler<ColumnContextMenuOpenedEventArgs> ColumnContextMenuOpened;

		/// <summary>
		/// Raises the <see cref="ColumnContextMenuOpened"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ColumnContextMenuOpenedEventArgs"/> object that contains the event data.</param>
		protected virtual void OnColumnContextMenuOpened(ColumnContextMenuOpenedEventArgs e)
		{
			ColumnContextMenuOpened?.Invoke(this, e);
		}

		#region ** Internal event hookers

		// fires the BeforeSelChange event
		internal void OnBeforeSelChange()
		{
			// Reads the old and new selection held by SelHandler. The current cell is the (r1, c1)
			// corner, and the selection extent is the (r2, c2) corner. A change to r2 or c2 alone
			// counts only as a selection change.
			CellRange oldRange = SelHandler._oldRange;
			CellRange newRange = SelHandler._newRange;

			// did the current cell change?
			bool current = (oldRange.r1 != newRange.r1) || (oldRange.c1 != newRange.c1);

			// did the selection range change at all?
			bool sel = (oldRange.r2 != newRange.r2) || (oldRange.c2 != newRange.c2);
			// A row or column selection flag forces a selection change even when both corners are
			// the same. The flags are left set here and cleared only in OnAfterSelChange, so the
			// "after" pass sees the same result.
			if (Rows._selChanged || Cols._selChanged)
			{
				sel = true;
			}

			// cancel will bubble after OnRowColChange, etc.
			SelHandler._selCancel = false;

			// if the current cell has changed, do this first
			if (current)
			{
				// the user has changed the current cell, commit any edits
				OnLeaveCell(EventArgs.Empty);

				// raise BeforeRowColChange event
				RangeEventArgs e = new RangeEventArgs(oldRange, newRange);
				// BeforeRowColChange runs only after OnLeaveCell has committed the edit, and its
				// Cancel becomes the pending selection cancel.
				OnBeforeRowColChange(e);
				SelHandler._selCancel = e.Cancel;

				// raise RowValidating event
				if ((!e.Cancel) && (oldRange.r1 != newRange.r1) && (oldRange.r1 > -1))
				{
					// RowValidating is raised only when the row actually changes and the old row
					// index is not -1. Its Cancel replaces the value set by BeforeRowColChange.
					RowColEventArgs ee = new RowColEventArgs(oldRange.r1, oldRange.c1);
					OnRowValidating(ee);
					SelHandler._selCancel = ee.Cancel;

					// raise RowValidated event
					if (!ee.Cancel)
					{
						// RowValidated follows only a RowValidating that was not cancelled.
						OnRowValidated(ee);
					}
				}
			}

			// cancel will bubble after OnRowColChange, etc.
			if (SelHandler._selCancel)
			{
				// A cancelled row or column change also suppresses BeforeSelChange and the merged
				// range scroll position below.
				return;
			}

			// if the selection has changed, raise the SelChange event
			if (current || sel)
			{
				// raise BeforeSelChange event
				RangeEventArgs e = new RangeEventArgs(oldRange, newRange);
				// BeforeSelChange is raised for either a current cell change or a selection
				// change. Its Cancel replaces any earlier value.
				OnBeforeSelChange(e);
				SelHandler._selCancel = e.Cancel;

				// keep merged cell position after SelChange event
				C1FlexGrid grid = this as C1FlexGrid;
				if (!SelHandler._selCancel && grid != null)
				{
					// Merging counts as on for any setting other than None or Default, separately
					// for scrollable and fixed cells.
					bool multi = grid.AllowMerging != AllowMergingEnum.None && grid.AllowMerging != AllowMergingEnum.Default;
					bool fixedRange = grid.AllowMergingFixed != AllowMergingEnum.None && grid.AllowMergingFixed != AllowMergingEnum.Default;
					// The scroll position is kept only when merging is on and ScrollOptions
					// includes KeepMergedRangePosition.
					if ((multi|| fixedRange) && (this.ScrollOptions & ScrollFlags.KeepMergedRangePosition) != 0)
					{
						CellRange rg = grid.GetMergedRange(newRange.r1, newRange.c1);
						// The merged range is normalized first so that r1 <= r2 and c1 <= c2
						// before its ends are compared with the new cursor.
						rg.Normalize();
						// A merged range of one cell leaves the scroll position untouched.
						if (!rg.IsSingleCell)
						{
                            // Records that a kept position exists and starts from the current one.
                            // Each axis is overwritten below only when its condition matches.
                            this._keepMergedRangeScrollingPosition = true;
							this._mergedRangeScrollingPosition = this.ScrollPosition;

							// fr and fc are the first rows and columns that scroll, past the fixed
							// and frozen ones. Offsets below are measured from their Top and Left.
							int fr = this.Rows.Fixed + this.Rows.Frozen;
							int fc = this.Cols.Fixed + this.Cols.Frozen;
							// rows
							if (rg.r1 == newRange.r1
								&& (newRange.r1 == this.BottomRow
									|| newRange.r1 == this.BottomRow + 1))
							{
								// The cursor landed on the first row of a merged range, at the
								// bottom row or one past it. Y is set from the scrollable height
								// minus the displayed height of that row. For example, with
								// Rows[fr].Top = 20, Rows[rg.r1].Top = 500, Height = 300 and
								// HeightDisplay = 20, Y = 20 - 500 + 300 - 20 = -200.
								this._mergedRangeScrollingPosition = new Point(
									this._mergedRangeScrollingPosition.X,
									this.Rows[fr].Top - this.Rows[rg.r1].Top + this.ScrollableRectangle.Height - this.Rows[rg.r1].HeightDisplay);
							}
							else if (rg.r2 == newRange.r1
								&& (newRange.r1 == this.TopRow
									|| newRange.r1 == this.TopRow - 1))
							{
								// The cursor landed on the last row of a merged range, at the top
								// row or one before it. Y is the offset of that row from the first
								// scrolling row. For example, 20 - 500 gives -480.
								this._mergedRangeScrollingPosition = new Point(
									this._mergedRangeScrollingPosition.X,
									this.Rows[fr].Top - this.Rows[rg.r2].Top);
							}

							// cols
							if (rg.c1 == newRange.c1
								&& (newRange.c1 == this.RightCol
									|| newRange.c1 == this.RightCol + 1))
							{
								// This is the column version of the bottom-row case: the cursor is
								// on the first column of the range, at the right column or one
								// past it. For example, Cols[fc].Left = 40, Cols[rg.c1].Left =
								// 900, Width = 600 and WidthDisplay = 80 give X = 40 - 900 + 600 -
								// 80 = -340.
								this._mergedRangeScrollingPosition = new Point(
									this.Cols[fc].Left - this.Cols[rg.c1].Left + this.ScrollableRectangle.Width - this.Cols[rg.c1].WidthDisplay,
									this._mergedRangeScrollingPosition.Y);
							}
							else if (rg.c2 == newRange.c1
								&& (newRange.c1 == this.LeftCol
									|| newRange.c1 == this.LeftCol - 1))
							{
								// This is the column version of the top-row case: the cursor is on
								// the last column of the range, at the left column or one before
								// it. X = Cols[fc].Left - Cols[rg.c2].Left.
								this._mergedRangeScrollingPosition = new Point(
									this.Cols[fc].Left - this.Cols[rg.c2].Left, 
									this._mergedRangeScrollingPosition.Y);
							}
						}
					}
				}
			}
		}

		// fires the AfterSelChange event
		internal void OnAfterSelChange()
		{
			// Repeats the change test of OnBeforeSelChange on the same SelHandler ranges, so both
			// passes agree on what changed.
			CellRange oldRange = SelHandler._oldRange;
			CellRange newRange = SelHandler._newRange;

			// did the current cell change?
			bool current = (oldRange.r1 != newRange.r1) || (oldRange.c1 != newRange.c1);

			// did the selection range change at all?
			bool sel = (oldRange.r2 != newRange.r2) || (oldRange.c2 != newRange.c2);
			if (Rows._selChanged || Cols._selChanged)
			{
				// The row and column selection flags are consumed here, after both passes have
				// read them.
				Rows._selChanged = Cols._selChanged = false;
				sel = true;
			}

			// if the current cell has changed, do this first
			if (current)
			{
                // the user has changed the current cell, prepare new editor
                OnEnterCell(EventArgs.Empty);

				// raise RowColChange event
				OnRowColChange(EventArgs.Empty);

				// raise AfterRowColChange event when row or column changes
				OnAfterRowColChange(new RangeEventArgs(oldRange, newRange));

				// invalidate the new row when moving between the new row and other rows
				if (!string.IsNullOrEmpty(NewRowWatermark)
					&& oldRange.IsValid
					&& newRange.IsValid
					&& Rows[oldRange.r1].IsNew != Rows[newRange.r1].IsNew
					&& BottomRow == Rows.Count - 1)
				{
					// Moving between the new row and any other row repaints the whole last row
					// (column -1), so the watermark can be redrawn. This happens only when a
					// watermark is set, both ranges are valid and the last row is the bottom row.
					Invalidate(Rows.Count - 1, -1);
				}
			}

			// if the selection has changed, raise the SelChange event
			if (sel || current)
			{
                C1FlexGridRenderer renderer = GetRenderer();
                bool renderTracksSelection = renderer != null && renderer.TracksSelection;
                // Header repaint is skipped while updates are suspended, but the SelChange events
                // below are still raised.
                if (UpdateCount <= 0)
                {
                    // Column headers are repainted for both the old and new selection when there
                    // are fixed rows and either the grid or its renderer tracks the selection.
                    if (this.Rows.Fixed > 0 && (this._invColHeaders || renderTracksSelection))
					{
						this.Invalidate(this.GetHeaderRange(oldRange, true));
						this.Invalidate(this.GetHeaderRange(newRange, true));
					}

                    if (this.Cols.Fixed > 0 && (this._invRowHeaders || renderTracksSelection))
					{
						this.Invalidate(this.GetHeaderRange(oldRange, false));
						this.Invalidate(this.GetHeaderRange(newRange, false));
					}
				}
				// SelChange is raised before AfterSelChange.
				OnSelChange(EventArgs.Empty);

				OnAfterSelChange(new RangeEventArgs(oldRange, newRange));
			}
		}

		/// <summary>
		/// Widens a selection range to cover the header cells beside it. Column headers take fixed
		/// rows 0 to Rows.Fixed - 1, and row headers take fixed columns 0 to Cols.Fixed - 1.
		/// </summary>
		private CellRange GetHeaderRange(CellRange rg, bool columnHeaders)
		{
			if (columnHeaders)
			{
				rg.r1 = 0;
				rg.r2 = this.Rows.Fixed - 1;
			}
			else
			{
				rg.c1 = 0;
				rg.c2 = this.Cols.Fixed - 1;
				// In ListBox mode the row header range spans every scrollable row, not only the
				// selected rows.
				if (this.SelectionMode == SelectionModeEnum.ListBox)
				{
					rg.r1 = this.Rows.Fixed;
					rg.r2 = this.Rows.Count - 1;
				}
			}
			return rg;
		}

		/// <summary>
		/// BeforeEdit is raised only for cells that pass IsEditingAllowed, and its Cancel is the
		/// final answer.
		/// </summary>
		internal bool CanStartEdit(int row, int col)
		{
			if (!IsEditingAllowed(row, col))
			{
				return false;
			}
			RowColEventArgs e = new RowColEventArgs(row, col);
			OnBeforeEdit(e);
			return !e.Cancel;
		}

		internal bool IsEditingAllowed(int rowIndex, int columnIndex)
		{
			// Editing is refused for a bad row or column index, and also when the grid or the
			// column forbids it.
			if (!AllowEditing || _gridModel.IsBadRowCol(rowIndex, columnIndex))
			{
				return false;
			}
			if (!Cols[columnIndex].AllowEditing)
			{
				return false;
			}
			var rowEditor = _editHandler.GetEditorType(rowIndex, columnIndex);
			// A checkbox in a node row is governed by AllowNodeCellCheck instead of the row's
			// AllowEditing.
			if (rowEditor == EditorTypeEnum.Checkbox && Rows[rowIndex].IsNode)
			{
				if (!AllowNodeCellCheck) return false;
			} 
			else
			{
				if (!Rows[rowIndex].AllowEditing)
				{
					return false;
				}
			}

			// if we got this far, allow editing
			return true;
		}

		internal void ResetEditorValidation(int rowIndex, int columnIndex)
		{
			// The cell is repainted only when a failure reason was actually cleared.
			if (_editorValidationFailedReason != EditorValidationFailedReason.None)
			{
				_editorValidationFailedReason = EditorValidationFailedReason.None;
				Invalidate(rowIndex, columnIndex);
			}
		}

		// allow user to cancel leaving edit mode or change the commit value
		// returns true to cancel
		// do not require ReadOnly false
		internal bool OnValidateEdit(int row, int col, bool valid)
		{
			// The check value that an edit would commit is computed before validation, so handlers
			// can see and change it.
			CheckEnum check = GetNextCheckValue(row, col);
			ValidateEditEventArgs e = new ValidateEditEventArgs(row, col, check);

			// Skip OnValidateEdit if form doesn't support validation at the parent level.
			_shouldValidateEdit = true;
			// The user ValidateEdit event is skipped when focus moved to a control with
			// CausesValidation false on this grid's form, and that control is not inside the grid.
			// The parent walk stops at either the grid or the form. The column rules in
			// ValidateEditor still run.
			Control focusedControl = Win32.GetFocusedControl();
			if (focusedControl != null)
			{
				Form form = focusedControl.FindForm();
				if (this.FindForm() == form)
				{
					if (!focusedControl.CausesValidation)
					{
						Control c = focusedControl;
						while (c != this && c != form)
							c = c.Parent;
						if (c == form)
							_shouldValidateEdit = false;
					}
				}
			}

			// a rare case when the editor is empty and valid
			e.Cancel = !valid; 

			// FailedReason is read from the new args before any rule runs. The cell is repainted
			// below only when the final reason differs from that starting value.
			var prevFailedReason = e.FailedReason;
			// validate editor
			ValidateEditor(e, col);
			
			// user event
			OnValidateEdit(e);
			// reset failed flag here before invalidating the cell
			if (!e.Cancel)
			{
				// A successful commit clears the stored failure reason. A cancel stores the reason
				// reported by the rules or the handler.
				_editorValidationFailedReason = EditorValidationFailedReason.None;
			} 
			else
			{
				_editorValidationFailedReason = e.FailedReason;
			}

			if (prevFailedReason != _editorValidationFailedReason)
				Invalidate(row, col);
			
			// True means the editor stays open.
			return e.Cancel;
		}

		/// <summary>
		/// Checks the editor value against the column's EditorValidation rules in order. The first
		/// rule that fails sets Cancel and FailedReason, and the remaining rules are not run.
		/// </summary>
		private void ValidateEditor(ValidateEditEventArgs e, int columnIndex)
		{
			// Nothing is checked when the edit is already cancelled, when the editor is not an
			// IC1EmbeddedEditor, or when the column has no rules.
			if (e.Cancel) return;

			var edit = Editor as IC1EmbeddedEditor;
			if (edit == null)
				return;

			var editorValidation = Cols[columnIndex]?.EditorValidation;
			if(editorValidation == null)
				return;
			
			// The value is read once from the editor and the same value is given to every rule.
			object val = edit.C1EditorGetValue();
			foreach (var rule in editorValidation)
			{
				EditorValidationFailedReason reason = rule.Validate(val);
				if (reason != EditorValidationFailedReason.None)
				{
					e.Cancel = true;
					e.FailedReason = reason;
					break;
				}
			}
		}

		// raise both events, OnStartEdit and ValidateEdit
		internal bool OnStartAndValidateEdit(RowColEventArgs e, CheckEnum check)
		{
			// start edit
			OnStartEditInternal(e);
			// A cancelled start skips validation and reports false.
			if (e.Cancel)
			{
				return false;
			}

			// validate editing
			ValidateEditEventArgs ee = new ValidateEditEventArgs(e.Row, e.Col, check);
			// This call goes through OnValidateEdit(ValidateEditEventArgs). It uses whatever
			// _shouldValidateEdit was last set to, and it calls OnLeaveEdit when not cancelled.
			OnValidateEdit(ee);
			if (ee.Cancel)
			{
				return false;
			}
			return true;
		}

		// raise both events, OnStartEdit and ValidateEdit
		internal bool OnStartAndValidateEdit(RowColEventArgs e)
		{
			// Uses the same next check value as the overload that takes the check explicitly.
			CheckEnum check = GetNextCheckValue(e.Row, e.Col);
			return OnStartAndValidateEdit(e, check);
		}

		internal void OnStartEditInternal(RowColEventArgs e)
		{
			try
			{
				// _onStartEdit is true only while StartEdit handlers run. The finally block clears
				// it even if a handler throws.
				_onStartEdit = true;
				OnStartEdit(e);
			}
			finally
			{
				_onStartEdit = false;
			}
		}

		/// <summary>
		/// Gives GridError handlers a chance to mark the exception handled. Any exception still
		/// unhandled is rethrown to the caller.
		/// </summary>
		internal void OnGridError(int row, int col, Exception exception, bool handled)
		{
			// raise event
			if (GridError != null && !_inError)
			{
				// _inError blocks nested GridError events raised from inside a handler. A nested
				// error is then decided by its own handled argument alone.
				_inError = true;
				GridErrorEventArgs e = new GridErrorEventArgs(row, col, exception, handled);
				OnGridError(e);
				handled = e.Handled;
				_inError = false;
			}

			// throw if event wasn't handled
			if (!handled)
			{
				// With no handlers attached, the handled argument alone decides whether the
				// exception is thrown.
				throw exception;
			}
		}

		internal void OnStartDrag(IDataObject data, ref DragDropEffects allowedEffects)
		{
			Point p = Control.MousePosition;
			// Both the allowed effect and the initial effect start as the caller's effects.
			// Whatever the handler leaves in Effect is written back through the ref argument.
			DragEventArgs e = new DragEventArgs(data, (int) Control.ModifierKeys, p.X, p.Y, allowedEffects, allowedEffects);
			OnStartDrag(e);
			allowedEffects = e.Effect;
		}
		#endregion
		#region ** overrides
		/// <summary>
		/// This override is hidden from the designer and the code editor, and it passes values
		/// straight through to the base class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}
		#endregion

		#region ** more public methods
		/// <summary>
		/// Gets or sets the data stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell to set.</param>
		/// <param name="colName">Name of the column for the cell to set.</param>
		/// <returns>The contents of the cell.</returns>
		public object this[int row, string colName]
		{
			get
			{
				return this.GetData(row, this.Cols.IndexOf(colName, true));
			}
			set
			{
				this.SetData(row, this.Cols.IndexOf(colName, true), value);
			}
		}

		/// <summary>
		/// Gets or sets the data stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell to set.</param>
		/// <param name="col">Column of the cell to set.</param>
		/// <returns>The contents of the cell.</returns>
		public object this[int row, int col]
		{
			get
			{
				return this.GetData(row, col);
			}
			set
			{
				this.SetData(row, col, value);
			}
		}

		/// <summary>
		/// Gets an object representing the cell style for a given cell.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="colName">Name of the column.</param>
		/// <returns>A <see cref="CellStyle"/> object.</returns>
		public CellStyle GetCellStyle(int row, string colName)
		{
			return GetCellStyle(row, Cols.IndexOf(colName, true));
		}

		/// <summary>
		/// Gets an object representing the cell style for a given cell.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="col">Index of the column.</param>
		/// <returns>A <see cref="CellStyle"/> object.</returns>
		public CellStyle GetCellStyle(int row, int col)
		{
            // Returns null when the cell has no style of its own. Otherwise the model style is
            // wrapped in a new CellStyle object.
            var style = this._gridModel.GetCellStyle(row, col);
            return style == null ? null : new CellStyle(style);
		}

		/// <summary>
		/// Sets the rendering style for a given cell.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="colName">Name of the column.</param>
		/// <param name="newStyle">A <see cref="CellStyle"/> that defines the style to be applied. Null to clear style.</param>
		public void SetCellStyle(int row, string colName, CellStyle newStyle)
		{
			SetCellStyle(row, Cols.IndexOf(colName, true), newStyle);
		}

		/// <summary>
		/// Sets the rendering style for a given cell.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="col">Index of the column.</param>
		/// <param name="newStyle">A <see cref="CellStyle"/> that defines the style to be applied. Null to clear style.</param>
		public void SetCellStyle(int row, int col, CellStyle newStyle)
		{
            // A null CellStyle is passed to the model as a null Style, which clears the cell's
            // style.
            var cssStyle = newStyle == null ? null : newStyle._style;
			SetCellStyle(row, col, cssStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void SetCellStyle(int row, int col, Style newStyle)
        {
            this._gridModel.SetCellStyle(row, col, newStyle);
        }

		/// <summary>
		/// Sets the cell style for a given cell to a named style.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="col">Index of the column.</param>
		/// <param name="styleName">A string that defines the name of the style to be applied. Empty string to clear style.</param>
		public void SetCellStyle(int row, int col, string styleName)
		{
			// Looks up the name in Styles and applies the result through the CellStyle overload.
			SetCellStyle(row, col, Styles[styleName]);
		}

		/// <summary>
		/// Gets the rendering style of a given cell at display time.
		/// </summary>
		/// <param name="row">Index of the row.</param>
		/// <param name="col">Index of the column.</param>
		/// <returns>A <see cref="CellStyle"/> that allows you to override and change rendering style of a cell.</returns>
		public CellStyle GetCellStyleDisplay(int row, int col)
		{
			// The display style is wrapped in a new CellStyle object on every call.
			return new CellStyle(GetStyleDisplay(row, col));
		}


		/// <summary>
		/// Gets the image stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell.</param>
		/// <param name="colName">Name of the column for the cell.</param>
		/// <returns>A <see cref="System.Drawing.Image"/> object.</returns>
		public System.Drawing.Image GetCellImage(int row, string colName)
		{
			return _gridModel.GetCellImage(row, Cols.IndexOf(colName, true));
		}

		/// <summary>
		/// Gets the image stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell.</param>
		/// <param name="col">Column of the cell.</param>
		/// <returns>A <see cref="System.Drawing.Image"/> object.</returns>
		public System.Drawing.Image GetCellImage(int row, int col)
		{
			return _gridModel.GetCellImage(row, col);
		}

		/// <summary>
		/// Sets the image stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell.</param>
		/// <param name="colName">Name of the column for the cell.</param>
		/// <param name="newImage">The new <see cref="System.Drawing.Image"/>.</param>
		public void SetCellImage(int row, string colName, System.Drawing.Image newImage)
		{
			_gridModel.SetCellImage(row, Cols.IndexOf(colName, true), newImage);
		}

		/// <summary>
		/// Sets the image stored in a cell.
		/// </summary>
		/// <param name="row">Row of the cell.</param>
		/// <param name="col">Column of the cell.</param>
		/// <param name="newImage">The new <see cref="System.Drawing.Image"/>.</param>
		public void SetCellImage(int row, int col, System.Drawing.Image newImage)
		{
			_gridModel.SetCellImage(row, col, newImage);
		}

		#endregion

		#region Properties

        /// <summary>
        /// Gets or sets whether the user is allowed to resize rows and columns with the mouse.
        /// </summary>
        [C1Description("AllowResizing", "Gets or sets whether the user is allowed to resize rows and columns with the mouse.")]
        [DefaultValue(AllowResizingEnum.Columns)]
        [C1Category("Behavior")]
        public AllowResizingEnum AllowResizing
        {
            get 
			{ 
				return this._allowResizing; 
			}
            set
            {
                // Column layout is marked dirty and the grid is repainted only when the value
                // changes.
                if (value != this._allowResizing)
                {
					this._allowResizing = value;
					this.Cols.SetDirty();
					this.Invalidate();
				}
            }
        }

        /// <summary>
        /// Gets or sets whether the user is allowed to freeze rows and columns with the mouse.
        /// </summary>
        [C1Description("AllowFreezing", "Gets or sets whether the user is allowed to freeze rows and columns with the mouse.")]
        [DefaultValue(AllowFreezingEnum.None)]
        [C1Category("Behavior")]
        public AllowFreezingEnum AllowFreezing
        {
            get 
			{ 
				return _allowFreezing; 
			}
            set
            {
                // Stored without a repaint.
                _allowFreezing = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the user is allowed to drag rows and columns with the mouse.
        /// </summary>
        [C1Description("AllowDragging", "Gets or sets whether the user is allowed to drag rows and columns with the mouse.")]
        [DefaultValue(AllowDraggingEnum.Columns)]
        [C1Category("Behavior")]
        public AllowDraggingEnum AllowDragging
        {
            get 
			{ 
				return this._allowDragging; 
			}
            set
            {
                // Stored without a repaint.
                this._allowDragging = value;
            }
        }

        /// <summary>
        /// Gets or sets when to highlight selected cells.
        /// </summary>
        [C1Description("HighLight", "Gets or sets when to highlight selected cells.")]
        [DefaultValue(HighLightEnum.Always)]
        [C1Category("Appearance")]
        public HighLightEnum HighLight
        {
            get 
			{ 
				return this._highlight; 
			}
            set
            {
                if (this._highlight != value)
                {
					this._highlight = value;
					this.Invalidate();
				}
            }
        }

        /// <summary>
        /// Gets or sets the type of focus rectangle to display.
        /// </summary>
        [C1Description("FocusRect", "Gets or sets the type of focus rectangle to display.")]
        [DefaultValue(FocusRectEnum.Light)]
        [C1Category("Appearance")]
        public FocusRectEnum FocusRect
        {
            get 
			{ 
				return this._focusRect; 
			}
            set
            {
                if (this._focusRect != value)
                {
					this._focusRect = value;
					// Only the cursor cell is repainted.
					this.Invalidate(this.SelHandler.GetCursor());
				}
            }
        }

        /// <summary>
        /// Gets or sets whether the user is allowed to edit grid contents.
        /// </summary>
        [C1Description("AllowEditing", "Gets or sets whether the user is allowed to edit grid contents.")]
        [DefaultValue(true)]
        [C1Category("Behavior")]
        public bool AllowEditing
        {
            get 
			{ 
				return this._allowEditing; 
			}
            set
            {
                if (this._allowEditing != value)
                {
					this._allowEditing = value;
					this.Invalidate();
				}
            }
        }

        /// <summary>
        /// Gets or sets when to display combo buttons in cells.
        /// </summary>
        [C1Description("ShowButtons", "Gets or sets when to display combo buttons in cells.")]
        [DefaultValue(ShowButtonsEnum.WithFocus)]
        [C1Category("Appearance")]
        public ShowButtonsEnum ShowButtons
        {
            get 
			{ 
				return this._showButtons; 
			}
            set
            {
				// The grid is repainted even when the value does not change.
				this._showButtons = value;
				this.Invalidate();
			}
		}

        /// <summary>
        /// Gets or sets whether the grid displays a record selector image
        /// on the first fixed column.
        /// </summary>
        [C1Description("ShowCursor", "Gets or sets whether the grid displays a record selector image on the first fixed column.")]
        [DefaultValue(false)]
        [C1Category("Appearance")]
		public bool ShowCursor
        {
            get 
			{ 
				return this._showCursor; 
			}
            set
            {
				// The grid is repainted even when the value does not change.
				this._showCursor = value;
				this.Invalidate();
			}
        }

		#endregion

		#region Sort Related Properties

		/// <summary>
		/// Indicates whether or not an arrow indicating the column sort direction
		/// should be displayed in sorted columns.
		/// </summary>
		/// <remarks>
		/// This property is deprecated. Please use the <see cref="ShowSortPosition"/> property instead.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Please use the ShowSortPosition property instead.")]
		public bool ShowSort
		{
			// Any position other than None reads as true.
			get { return (ShowSortPosition != ShowSortPositionEnum.None); }
			set 
			{ 
				// Setting true always maps to Both, so a different position set earlier is lost.
				ShowSortPosition = (value ? ShowSortPositionEnum.Both : ShowSortPositionEnum.None); 
				Invalidate(); 
			}
		}
		#endregion
	}
}
