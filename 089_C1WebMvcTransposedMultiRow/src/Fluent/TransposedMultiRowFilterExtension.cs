using System;
using C1.Web.Mvc.Serialization;
using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.Grid;
using C1.Web.Mvc.Grid.Fluent;
using System.Web.Mvc.Html;
using System.Web.Mvc;
using System.Web.UI;
using C1.Web.Mvc;
using System.Diagnostics.CodeAnalysis;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
	/// <summary>
	/// Each call adds another filter extender; nothing here stops a grid from getting duplicates.
	/// </summary>
	public static class TransposedMultiRowFilterExtension
	{
		/// <summary>
		/// Adds FlexGridFilter to the related System.Web.UI.MvcControl object.
		/// </summary>
		/// <param name="transposedMultiRowBuilder">The original FlexGridBuilder.</param>
		/// <param name="gridFilterBuilder">A Action delegate which are used to <see cref="C1.Web.Mvc.FlexGridFilter"/>.</param>
		/// <typeparam name="T">Generic Type Parameter.</typeparam>
		/// <returns><see cref="TransposedMultiRowBuilder<T>"/>.</returns>
		public static TransposedMultiRowBuilder<T> Filterable<T>(this TransposedMultiRowBuilder<T> transposedMultiRowBuilder, Action<FlexGridFilterBuilder<T>> gridFilterBuilder)
		{
			TransposedMultiRow<T> transposedMultiRow = transposedMultiRowBuilder.Object;

			// The filter is bound to the grid before the callback runs, so the callback configures
			// a filter that is already attached to its grid.
			FlexGridFilter<T> filter = new FlexGridFilter<T>(transposedMultiRow);
			gridFilterBuilder(new FlexGridFilterBuilder<T>(filter));

			// The filter is added to the extenders only after configuration. If the callback
			// throws, it is never added.
			transposedMultiRow.Extenders.Add(filter);
			return transposedMultiRowBuilder;
		}

		/// <summary>
		/// Adds FlexGridFilter to the related System.Web.UI.MvcControl object.
		/// </summary>
		/// <param name="transposedMultiRowBuilder">The original FlexGridBuilder.</param>
		/// <typeparam name="T">Generic Type Parameter</typeparam>
		/// <returns><see cref="TransposedMultiRowBuilder<T>"/>.</returns>
		public static TransposedMultiRowBuilder<T> Filterable<T>(this TransposedMultiRowBuilder<T> transposedMultiRowBuilder)
		{
			TransposedMultiRow<T> transposedMultiRow = transposedMultiRowBuilder.Object;

			FlexGridFilter<T> filter = new FlexGridFilter<T>(transposedMultiRow);

			// Adds a filter with its default settings.
			transposedMultiRow.Extenders.Add(filter);
			return transposedMultiRowBuilder;
		}
	}
}
