using C1.Web.Mvc.Fluent;
using System.Web.UI;
using C1.Web.Mvc;
using System.Diagnostics.CodeAnalysis;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
	/// <summary>
	/// Extends the <see cref="ControlBuilderFactory"/> class with
	/// methods for creating FlexGrid controls.
	/// </summary>
	public static class ControlBuilderFactoryExtension
	{
		/// <summary>
		/// Creates the builder for creating the <see cref="TransposedMultiRow{T}"/> extender and attaches it to the builder factory.
		/// </summary>
		/// <param name="controlBuilderFactory">The control builder factory.</param>
		/// <param name="selector">CSS selector for the control.</param>
		/// <returns>The builder to build the control.</returns>
        public static TransposedMultiRowBuilder<T> TransposedMultiRow<T>(this ControlBuilderFactory controlBuilderFactory, string selector = null)
		{
			// Uses the factory's helper, which then flows down to the groups and cells created by
			// the builders.
			return new TransposedMultiRowBuilder<T>(new TransposedMultiRow<T>(controlBuilderFactory._helper, selector));
		}
	}
}
