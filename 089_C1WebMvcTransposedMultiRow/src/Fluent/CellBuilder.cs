using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using C1.Web.Mvc.Fluent;
using System.Web.UI;
using C1.Web.Mvc.Grid;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{	
	/// <summary>
	/// A builder class for the <see cref="Cell"/>instances.
	/// </summary>
    public partial class CellBuilder : ColumnBaseBuilder<Cell, CellBuilder>
	{
		/// <summary> 
		/// <para>
		/// Create a new CellBuilder.
		/// </para>
		/// </summary>
		/// <param name="obj">The Cell object to configure.</param>
		public CellBuilder(Cell obj) : base(obj)
		{
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return false (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CellBuilder AllowMerging(bool value)
		{
			// Writes the value to a member hidden on the cell; the builder does not block it.
			Object.AllowMerging = value;
			return this;
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return true (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CellBuilder AllowDragging(bool value)
		{
			// The value is stored, replacing the true set in the Cell constructor.
			Object.AllowDragging = value;
			return this;
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return true (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CellBuilder AllowResizing(bool value)
		{
			// The value is stored, replacing the true set in the Cell constructor.
			Object.AllowResizing = value;
			return this;
		}

		/// <summary>
		/// This property should not be used directly. It is an explicit specification of inherited method.
		/// In this builder this method should always return true (in fact, this property is disabled for this builder.)
		/// Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CellBuilder Visible(bool value)
		{
			// The value is stored, replacing the true set in the Cell constructor.
			Object.Visible = value;
			return this;
		}

		#region public methods
		/// <summary>
		/// Configures the <see cref="Cell.Colspan"/> property.
		///
		/// The number of columns that this element will span.
		/// 
		/// </summary>
		/// <param name="value">
		/// An Int32 value.
		/// </param>
		public CellBuilder Colspan(int value)
		{
			// Nothing here checks the range; zero or a negative value is stored as given.
			Object.Colspan = value;
			return this;
		}

		/// <summary>
		/// Configures the <see cref="Cell.Rowspan"/> property.
		///
		/// The number of rows that this element will span.
		/// 
		/// </summary>
		/// <param name="value">
		/// An Int32 value.
		/// </param>
		public CellBuilder Rowspan(int value)
		{
			// Not validated. A Rowspan left unset stays 0, because Initialize sets only Colspan.
			Object.Rowspan = value;
			return this;
		}

		#endregion
	}
}
