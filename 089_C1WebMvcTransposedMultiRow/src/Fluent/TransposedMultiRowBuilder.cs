#region Imports
using System;
using System.Web;
using System.Web.Mvc;
using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.WebResources;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using C1.Web.Mvc.Grid;
#endregion

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
    partial class TransposedMultiRowBuilder<T>
	{

	    #region Methods
	    /// <summary>
	    /// This property should not be used directly. It is an explicit specification of inherited method.
	    /// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
	    /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public override TransposedMultiRowBuilder<T> AutoGenerateColumns(System.Boolean value)
        {
            // It still writes the value through, so a caller can override the false that the
            // constructor set.
            Object.AutoGenerateColumns = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return 0 (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowDragging(C1.Web.Mvc.Grid.AllowDragging value)
        {
            // It writes the value through, so the None set by the constructor can be overridden.
            Object.AllowDragging = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return 0 (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowMerging(C1.Web.Mvc.Grid.AllowMerging value)
        {
            // It writes the value through, so the None set by the constructor can be overridden.
            Object.AllowMerging = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> ChildItemsPath(System.String value)
        {
            // It writes the value to the hidden property; nothing here discards it.
            Object.ChildItemsPath = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggedColumn(System.String value)
        {
            // The value is stored on the grid as given.
            Object.OnClientDraggedColumn = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggedRow(System.String value)
        {
            // The value is stored on the grid as given.
            Object.OnClientDraggedRow = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggingColumn(System.String value)
        {
            // The value is stored on the grid as given.
            Object.OnClientDraggingColumn = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggingRow(System.String value)
        {
            // The value is stored on the grid as given.
            Object.OnClientDraggingRow = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> ColumnLayout(System.String value)
        {
            // The value is stored; this layout is defined through LayoutDefinition instead.
            Object.ColumnLayout = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> NewRowAtTop(System.Boolean value)
        {
            // The value is stored on the grid as given.
            Object.NewRowAtTop = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowPinning(System.Boolean value)
        {
            // The value is stored on the grid as given.
            Object.AllowPinning = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowSorting(System.Boolean value)
        {
            // The value is stored on the grid as given.
            Object.AllowSorting = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowAddNew(System.Boolean value)
        {
            // The value is stored on the grid as given.
            Object.AllowAddNew = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> AllowDelete(System.Boolean value)
        {
            // The value is stored on the grid as given.
            Object.AllowDelete = value;
            return this;
        }

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return 0 (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> SortingType(C1.Web.Mvc.Grid.AllowSorting value)
        {
            // The value is stored on the grid as given.
            Object.SortingType = value;
            return this;
        }
	    #endregion

	    #region Associations
		/// <summary>
		/// Configures the <see cref="TransposedMultiRow{T}.LayoutDefinition"/> property.
		/// 
		/// Gets/sets the layout definition for the FlexGrid component.
		/// 
		/// </summary>
		/// <param name="builder">
		/// The <see cref="ListItemFactory{CellGroup,CellGroupBuilder}"/> object related to created CellGroup.
		/// </param>
		public virtual TransposedMultiRowBuilder<T> LayoutDefinition(Action<ListItemFactory<CellGroup, CellGroupBuilder>> builder)
		{
			// Groups built here receive the grid's helper, so that the cells inside them get it as
			// well.
			builder(new ListItemFactory<CellGroup, CellGroupBuilder>(Object.LayoutDefinition, () => new CellGroup(Object.Helper),
			    c => new CellGroupBuilder(c)));
			return this;
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> Columns(Action<ListItemFactory<Column, ColumnBuilder>> builder)
		{
		    // Delegates to the base, so columns added here land in base.Columns, which
		    // GetFlatColumns does not read.
		    return base.Columns(builder);
		}
		#endregion

	    #region Client-side events

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggingColumnOver(System.String value)
		{
			// Unlike the hidden setters above, this one drops the value. The property stays unset.
			return this;
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return null (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TransposedMultiRowBuilder<T> OnClientDraggingRowOver(System.String value)
		{
			// The value is discarded; the property stays unset.
			return this;
		}
	    #endregion
	}
}
