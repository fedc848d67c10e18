using System.Web;
using System.Web.Mvc;
using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.Grid;
using C1.Web.Mvc.WebResources;
using System.Diagnostics.CodeAnalysis;
using C1.Web.Mvc.Grid.Fluent;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
    /// <summary>
    /// 	
    /// Represents a component that allows you to add a FlexGrid to the page.
    /// </summary>
    public partial class TransposedMultiRowBuilder<T> : FlexGridBaseBuilder<T, TransposedMultiRow<T>, TransposedMultiRowBuilder<T>>
    {
        /// <summary> 
		/// Create a new TransposedMultiRowBuilder.
		/// </summary>
		/// <param name="component">The TransposedMultiRow object to build.</param>
		public TransposedMultiRowBuilder(TransposedMultiRow<T> component) : base(component)
		{
		}
	}
}
