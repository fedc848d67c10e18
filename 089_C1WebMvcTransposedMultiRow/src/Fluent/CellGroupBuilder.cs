using C1.Web.Mvc.Fluent;
using System.Web.UI;
using System.Diagnostics.CodeAnalysis;
using System;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
	/// <summary>
	/// Represents a builder for <see cref="CellGroup"/> class.
	/// </summary>
	public class CellGroupBuilder : BaseBuilder<CellGroup,CellGroupBuilder>
	{
		#region ** constructor

		/// <summary>
		/// Create a new CellGroupBuilder.
		/// </summary>
		/// <param name="obj">The CellGroup object to configure.</param>
		public CellGroupBuilder(CellGroup obj)
			: base(obj)
		{
		}


		#endregion

		#region ** fluent interface

		///<summary>
		///Configures the <see cref="CellGroup.Header"/> property.
		/// The header property of header.
		///</summary>
		///<param name="value">A String value.</param>
		public CellGroupBuilder Header(string value)
		{
			Object.Header = value;
			return this;
		}

        /// <summary>
        /// Configures the <see cref="CellGroup.Colspan"/> property.
        /// The Colspan property of header.
        /// </summary>
        /// <param name="value">A Int32 value.</param>
        public CellGroupBuilder Colspan(int value)
        {
            // Not validated; the value is stored as given.
            Object.Colspan = value;
            return this;
        }
        
        ///<summary>
        ///Configures the <see cref="CellGroup.IsRowHeader"/> property.
        ///
        ///Whether this row is a row is used to populate the row headers or not.
        ///This property can only be true for the first row the layout and only one row can have 
        ///this property set to true at a time.
        ///
        ///</summary>
        ///<param name="value">A Boolean value.</param>
        public CellGroupBuilder IsRowHeader(bool value)
        {
            // Nothing here enforces the documented single-row or first-row rule.
            Object.IsRowHeader = value;
            return this;
        }

		/// <summary>
		/// Configures the <see cref="CellGroup.Cells"/> property.
		///
		/// Gets the cells that belong to this header row.
		/// 
		/// </summary>
		/// <param name="builder">
		/// The <see cref="ListItemFactory{Cell,CellBuilder}"/> object related to created Cell.
		/// </param>
		public virtual CellGroupBuilder Cells(System.Action<ListItemFactory<Cell,CellBuilder>> builder)
		{
			// New cells get the group's helper, which comes from the grid when the group was
			// created through LayoutDefinition.
			builder(new ListItemFactory<Cell,CellBuilder>(Object.Cells, () => new Cell(Object.Helper),c => new CellBuilder(c)));
			return this;
		}

		#endregion
	}
}
